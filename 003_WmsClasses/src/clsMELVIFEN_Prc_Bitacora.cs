using System.Configuration;

/// <summary>
/// Reads a per-organisation initial path from application settings, keyed by PersonaEntidad.
/// </summary>
public class clsMELVIFEN_Prc_Bitacora
{
    string lSt_PersonaEntidad;

	public clsMELVIFEN_Prc_Bitacora()
	{
	}

    public string IntialPath
    {
        get {

            // If PersonaEntidad is "12", the key is "InitialPath_12". A missing key returns null.
            return ConfigurationSettings.AppSettings["InitialPath_" + this.PersonaEntidad];          
        }
    }

    public string PersonaEntidad
    {
        get { return lSt_PersonaEntidad; }
        set { lSt_PersonaEntidad = value; }
    }
}
