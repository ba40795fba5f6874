/*
 * Builds a ZPL label program as text. Each command method formats one command, appends it to the
 * running codigoZPL buffer and also returns that fragment, so callers can collect fragments or
 * read the whole program through ToString. Sizes and positions given in inches (i prefix) or
 * millimetres (m prefix) are turned into printer dots using ImpresoraPPP, which defaults to 200.
 * iWriteText groups the field origin, font, data and field separator calls into one text field.
 * The buffer only grows, so a fresh label needs a new instance.
 */
using System;

public class clsMELVIFEN_ZPL_Codificador : clsFHL_ClaseBase
{
    private string codigoZPL;
    public double pt05 = 0.069444447755813599d;
    public double pt08 = 0.11111111193895339d;
    public double pt12 = 0.16666667163372039d;
    public double pt13 = 0.18055555224418639d;

    public clsMELVIFEN_ZPL_Codificador()
    {
        codigoZPL = "";
        ImpresoraPPP = 200;
    }

    public clsMELVIFEN_ZPL_Codificador(int _ImpresoraPPP)
    {
        codigoZPL = "";
        ImpresoraPPP = _ImpresoraPPP;
    }

    public override string ToString()
    {
        return codigoZPL;
    }

    /// <summary>
    /// Only XA, XZ, FS and the BY forms end with a line break; the other commands are written back
    /// to back with no separator.
    /// </summary>
    public string XA()
    {
        string codigoOutput = "^XA\r\n";
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    public string XZ()
    {
        string codigoOutput = "^XZ\r\n";
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    public string FD(string dataToPrint)
    {
        string codigoOutput = "^FD" + dataToPrint;
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    /// <summary>
    /// A ratio outside 2 to 3 is replaced by 2, so BY(3, 3.5m) emits ^BY3,2.0. The ratio is always
    /// written with one decimal.
    /// </summary>
    public string BY(int moduleWidth, decimal wideToNarrowRatio)
    {
        if (wideToNarrowRatio < 2 || wideToNarrowRatio > 3)
        {
            wideToNarrowRatio = 2;
        }

        string codigoOutput = "^BY" + moduleWidth.ToString() + "," + wideToNarrowRatio.ToString("0.0") + "\r\n";
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    public string BY(int moduleWidth)
    {
        string codigoOutput = "^BY" + moduleWidth + "\r\n";
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    public string B2(string orientation, int hDots, bool f, bool g, bool e)
    {
        string codigoOutput = "^B2" + orientation + "," + hDots + "," + (f ? "Y" : "N") + "," + (g ? "Y" : "N") + "," + (e ? "Y" : "N");
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    /// <summary>
    /// The bar height is converted from inches to dots. The mode is trimmed and appended only when
    /// it is not blank.
    /// </summary>
    public string iBC(string orientation, double iH, bool interpretationLine, bool interpretationLineAbove, bool UCC_Check_Digit, string mode)
    {
        string codigoOutput = "^BC" + orientation + "," + pointToString(iToPoint(iH)) +
        "," + (interpretationLine ? "Y" : "N") + "," + (interpretationLineAbove ? "Y" : "N") + "," + (UCC_Check_Digit ? "Y" : "N") +
        (mode == null || mode.Trim().Length == 0 ? "" : "," + mode.Trim());
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    public enum gbLineColor { Black, White };

    /// <summary>
    /// Width and height are in inches. The enum is mapped to the B or W letter that follows the
    /// border thickness.
    /// </summary>
    public string iGB(double iW, double iH, int borderThickness, gbLineColor c, int roundingCorner)
    {
        string color = "B";

        switch (c)
        {
            case gbLineColor.Black:
                color = "B";
                break;

            case gbLineColor.White:
                color = "W";
                break;

            default:
                color = "B";
                break;
        }
        string codigoOutput = "^GB" + iPairToPoint(iW, iH) + "," + borderThickness + "," + color + "," + roundingCorner;
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    private string iPairToPoint(double iX, double iY)
    {
        double tpX = iToPoint(iX);
        double tpY = iToPoint(iY);

        return pointToString(tpX) + "," + pointToString(tpY);
    }

    /// <summary>
    /// Multiplies inches by dots per inch: 0.5 inch at 200 PPP gives 100 dots.
    /// </summary>
    private double iToPoint(double iPos)
    {
        return iPos * ImpresoraPPP;
    }

    public string iA(string fontName, string orientation, double iH)
    {
        return iA(fontName, orientation, iH, -1);
    }

    /// <summary>
    /// An iW of -1 means no width, so only the height is emitted. Otherwise height comes before
    /// width; for example, iH 0.1 and iW 0.05 at 200 PPP give ,20,10.
    /// </summary>
    public string iA(string fontName, string orientation, double iH, double iW)
    {
        string codigoOutput;

        if (iW != -1)
        {
            codigoOutput = "^A" + fontName + orientation + "," + iPairToPoint(iH, iW);
        }
        else
        {
            double tpH = iToPoint(iH);
            codigoOutput = "^A" + fontName + orientation + "," + pointToString(tpH);
        }

        codigoZPL += codigoOutput;

        return codigoOutput;
    }

    public string iFO(double iX, double iY)
    {
        string codigoOutput = "^FO" + iPairToPoint(iX, iY);
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    /// <summary>
    /// Unlike iGB, lineColor is written as the given integer rather than as a color letter.
    /// </summary>
    public string mGB(double mmW, double mmH, int borderThickness, int lineColor)
    {
        string codigoOutput = "^GB" + mPairToPoint(mmW, mmH) + "," + borderThickness + "," + lineColor;
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    public string mFO(double mmX, double mmY)
    {
        string codigoOutput = "^FO" + mPairToPoint(mmX, mmY);
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    public string FS()
    {
        string codigoOutput = "^FS\r\n";
        codigoZPL += codigoOutput;
        return codigoOutput;
    }

    private string mPairToPoint(double mmX, double mmY)
    {
        double tpX = mToPoint(mmX);
        double tpY = mToPoint(mmY);

        return pointToString(tpX) + "," + pointToString(tpY);
    }

    /// <summary>
    /// Formats with no decimals, rounding to the nearest whole dot, so 12.6 becomes 13.
    /// </summary>
    private string pointToString(double pointPos)
    {
        return pointPos.ToString("0");
    }

    /// <summary>
    /// Converts millimetres to inches and then to dots: 25.4 mm at 200 PPP is 1 inch, which is 200
    /// dots.
    /// </summary>
    private double mToPoint(double mmPos)
    {
        return iToPoint(mToI(mmPos));
    }

    public double mToI(double mm)
    {
        return (mm / 25.4);
    }

    /// <summary>
    /// Returns one space per character of the input, or an empty string for null or empty input.
    /// </summary>
    public string spaceStr(string str)
    {
        string space = "";
        if (str == null || str.Length == 0)
        {
            return space;
        }
        else
        {
            foreach (char ch in str.ToCharArray())
            {
                space += " ";
            }
            return space;
        }
    }

    public enum Align { Left, Rigth };

    public int ImpresoraPPP { get; set; }
    /// <summary>
    /// Per-character advance in inches, read only by right alignment. It must be set before
    /// right-aligned text is written; left at its default of 0, it leaves iX unchanged.
    /// </summary>
    public double iCharWidth { get; set; }

    public string iWriteText(double iX, double iY, string fontName, string orientation, double iH, string strText)
    {
        return iWriteText(iX, iY, fontName, orientation, iH, -1, strText, Align.Left);
    }

    public string iWriteText(double iX, double iY, string fontName, string orientation, double iH, double iW, string strText)
    {
        return iWriteText(iX, iY, fontName, orientation, iH, iW, strText, Align.Left);
    }

    public string iWriteText(double iX, double iY, string fontName, string orientation, double iH, string strText, Align textAlign)
    {
        return iWriteText(iX, iY, fontName, orientation, iH, -1, strText, textAlign);
    }

    /// <summary>
    /// Left alignment treats iX as the field's left edge. Each of the four fragments is added to
    /// the buffer by its own method and also concatenated here for the return value.
    /// </summary>
    public string iWriteText(double iX, double iY, string fontName, string orientation, double iH, double iW, string strText, Align textAlign)
    {
        string rtOut = "";

        if (textAlign == Align.Left)
        {
            rtOut = iFO(iX, iY);
            rtOut += iA(fontName, orientation, iH, iW);
            rtOut += FD(strText);
            rtOut += FS();
        }
        else if (textAlign == Align.Rigth)
        {
            rtOut = iWriteTextRightAlign(iX, iY, fontName, orientation, iH, iW, strText);
        }
        return rtOut;
    }

    /// <summary>
    /// Treats iX as the right edge and moves the start left by iCharWidth per character. For
    /// example, 4 characters with iCharWidth 0.1 turn iX 2.0 into 1.6. It then writes a
    /// left-aligned field at that point. A null strText throws.
    /// </summary>
    public string iWriteTextRightAlign(double iX, double iY, string fontName, string orientation, double iH, double iW, string strText)
    {
        string rtOut = "";

        foreach (char ch in strText.ToCharArray())
        {
            iX -= iCharWidth;
        }
        rtOut += iWriteText(iX, iY, fontName, orientation, iH, iW, strText);

        return rtOut;
    }
}
