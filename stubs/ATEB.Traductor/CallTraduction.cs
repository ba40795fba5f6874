// Stand-in for ATEB.Traductor.CallTraduction, the maker's flat-file-to-XML translator: only the members
// clsMELVIFEN_B2B_3b3_v11_01 calls. The "map" is the 3B3 v11.01 layout (DOC, T_R, F_R, SSH lines, '|'-separated):
// each line becomes an element and each field a child element named after the layout; MapsPath is not read.
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace ATEB.Traductor
{
    public class CallTraduction
    {
        static readonly string[][] Mapa3B3 =
        {
            new[] { "DOC", "DocRegId", "DocPipId", "DocFunCode", "DocDocId", "DocDateTime", "DocDocVersion" },
            new[] { "T_R", "RegId", "ClassCode", "PartnerId", "PartnerName", "ChainCode", "PartClassCode", "ContactName", "Email", "Telephone" },
            new[] { "F_R", "RegId", "ClassCode", "PartnerId", "PartnerName", "ChainCode", "PartClassCode", "ContactName", "Email", "Telephone" },
            new[] { "SSH", "SSHRegId", "MessageDate", "OrderNumber", "Signature", "ScacCode", "DateTimeEvent_GMT", "ShipCode", "ShipDescription",
                    "ShipReporting", "JobNumber", "ShipType", "TpLocation", "TpAccount", "Service", "Weigth", "Uom", "PhoneContact" },
        };

        public string FileNameResponse { get; set; }
        public string MapsPath { get; set; }
        public string Error { get; private set; }

        public bool RunTraduction(string org, string partner, string docType, string inputFile)
        {
            try
            {
                if (docType != "3B3") throw new ArgumentException("Documento sin mapa: " + docType);
                string[] lineas = File.ReadAllLines(inputFile);
                if (lineas.Length != Mapa3B3.Length) throw new FormatException("Se esperaban " + Mapa3B3.Length + " lineas, hay " + lineas.Length);
                using (var w = XmlWriter.Create(FileNameResponse, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                {
                    w.WriteStartElement("Pip3B3ShipmentStatusNotification");
                    w.WriteAttributeString("org", org);
                    w.WriteAttributeString("partner", partner);
                    for (int i = 0; i < lineas.Length; i++)
                    {
                        string l = lineas[i].EndsWith("|") ? lineas[i].Substring(0, lineas[i].Length - 1) : lineas[i];
                        string[] campos = l.Split('|');
                        string[] mapa = Mapa3B3[i];
                        if (campos.Length != mapa.Length - 1) throw new FormatException(mapa[0] + ": se esperaban " + (mapa.Length - 1) + " campos, hay " + campos.Length);
                        w.WriteStartElement(mapa[0]);
                        for (int c = 0; c < campos.Length; c++) w.WriteElementString(mapa[c + 1], campos[c]);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                Error = null;
                return true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                return false;
            }
        }
    }
}
