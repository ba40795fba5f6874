// clsMELVIFEN_Cat_Moneda, _TipoServicioDistribucion and _VehiculoFamilia open their own connection to the organisation's
// server with the SqlUsuario / SqlPassword login of App.config, which db/FH_ADS/000_logins.sql gives this machine's MariaDB.
using System;
using Xunit;

public class CatalogsFtoZTestsOtroServidor
{
    const string Db = CatalogsFtoZTests.Db;

    /// <summary>An organisation whose row, in the session's database, puts its data in FH_TALRANO on this machine's
    /// stand-in: the code only goes to a server whose name holds ".4.4" (or ".4.5", where it opens database MELVIFEN), and
    /// SqlClient takes 127.0.0.1\X.4.4,1433 as 127.0.0.1 port 1433 (the instance name is ignored when a port is given).</summary>
    internal static int OtraEmpresa(string servidor = "127.0.0.1\\X.4.4,1433")
    {
        int ent = new Random().Next(100000, 900000);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaEntidad (ID_PersonaEntidad, Pem_BaseDatos, Pem_Servidor) VALUES (@p0, 'FH_TALRANO', @p1)", ent, servidor);
        CatalogsFtoZTests.Session();
        return ent;
    }

    [Fact]
    public void The_combos_run_on_the_organisations_server()
    {
        string k = TestDb.Unique("Ext");
        TestDb.Query("FH_TALRANO", "INSERT INTO MELVIFEN_Moneda (Mon_Descripcion, Mon_Facturacion) VALUES (@p0, 1), (@p1, 0)", k + "a", k + "b");
        TestDb.Query("FH_TALRANO", "INSERT INTO MELVIFEN_TipoServicioDistribucion (Tsd_Descripcion) VALUES (@p0)", k + "a");
        TestDb.Query("FH_TALRANO", "INSERT INTO MELVIFEN_VehiculoFamilia (Vif_Descripcion) VALUES (@p0), (@p1)", k + "a", k + "b");
        int ent = OtraEmpresa();
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Moneda { BasedeDatos = Db, ID_PersonaEntidad = ent }.CargaComboMonedasFacturacion(), "Mon_Descripcion", k));
        Assert.Equal(new[] { k + "a" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_TipoServicioDistribucion { BasedeDatos = Db, ID_PersonaEntidad = ent }.CargaCombo(), "Tsd_Descripcion", k));
        Assert.Equal(new[] { k + "b" }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_VehiculoFamilia { BasedeDatos = Db, ID_PersonaEntidad = ent, Vif_Descripcion = k + "b" }.CargaCombo(), "Vif_Descripcion", k));
    }
}
