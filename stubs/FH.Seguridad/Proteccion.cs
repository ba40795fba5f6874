// Stand-in for the maker's credential library FH.Seguridad (not available here).
// Proteccion hands DataAccess the server, database, login and password for Origen; here they
// come from the application's configuration (appSettings FH.Seguridad.Servidor, .Usuario,
// .Password; the database is Origen itself).
using System.Configuration;

namespace FH.Seguridad
{
    public class Proteccion
    {
        public string Origen { get; set; }
        public int Id_Aplicacion { get; set; }
        public bool InicioV2 { get; set; }
        public string Token1 { get; private set; } = "";
        public string Token2 { get; private set; } = "";
        public string Token3 { get; private set; } = "";
        public string Token4 { get; private set; } = "";

        public void Valida()
        {
            Token1 = ConfigurationManager.AppSettings["FH.Seguridad.Servidor"] ?? "";
            Token2 = Origen ?? "";
            Token3 = ConfigurationManager.AppSettings["FH.Seguridad.Usuario"] ?? "";
            Token4 = ConfigurationManager.AppSettings["FH.Seguridad.Password"] ?? "";
        }
    }
}
