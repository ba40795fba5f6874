// The freight-rate class: clsMELVIFEN_Cat_Tarifa opens its own connection to the organisation's server with the
// SqlUsuario / SqlPassword login of App.config, which db/FH_ADS/000_logins.sql gives this machine's MariaDB.
using System;
using System.Data;
using System.Linq;
using Xunit;

public class CatalogsFtoZTestsTarifa
{
    const string Db = CatalogsFtoZTests.Db;

    [Fact]
    public void Tarifa_saves_headers_and_lines_on_the_organisations_server_and_filters()
    {
        // Random ids from 100000 to 899999 for the entity and the vehicle family keep this run's
        // headers apart from those of earlier runs, since the searches below filter on both.
        int ent = new Random().Next(100000, 900000), fam = new Random().Next(100000, 900000);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaEntidad (ID_PersonaEntidad, Pem_BaseDatos, Pem_Servidor) VALUES (@p0, 'FH_TALRANO', '127.0.0.1')", ent);
        CatalogsFtoZTests.Session();
        var t = new clsMELVIFEN_Cat_Tarifa { ID_PersonaEntidad = ent, ID_EstadoOrigen = 1, ID_EstadoDestino = 2, ID_EntidadNegocio = 3, ID_VehiculoFamilia = fam, ID_PersonaUsuario = 1 };
        Assert.True(t.guardaCabecera());
        int a = Convert.ToInt32(t.dsResultado.Tables[0].Rows[0]["ID_Tabulador"]);
        // Saving again with only the destination changed adds a second header instead of replacing
        // the first; the two-row search below depends on it.
        t.ID_EstadoDestino = 4;
        Assert.True(t.guardaCabecera());
        var s = new clsMELVIFEN_Cat_Tarifa { ID_PersonaEntidad = ent, ID_VehiculoFamilia = fam };
        // With only entity and family set, the search returns both headers; setting destination 4
        // narrows it to one.
        Assert.True(s.BuscaTarifaCab());
        Assert.Equal(2, s.dsResultado.Tables[0].Rows.Count);
        s.ID_EstadoDestino = 4;
        Assert.True(s.BuscaTarifaCab());
        Assert.Single(s.dsResultado.Tables[0].Rows);
        // Header a is read directly from FH_TALRANO, which shows the save reached the
        // organisation's server.
        Assert.Equal(1, Convert.ToInt32(TestDb.Query("FH_TALRANO", "SELECT COUNT(*) FROM MELVIFEN_TabuladorCab WHERE ID_Tabulador = @p0", a).Rows[0][0]));

        var d = new clsMELVIFEN_Cat_Tarifa { ID_PersonaEntidad = ent, ID_Tabulador = a, TabDet_Monto = 150, TabDet_UnidadMedida = "KM", TabDet_TiempoEntrega = "", ID_PersonaUsuario = 1 };
        Assert.True(d.guardaDetalle());
        // Unit and delivery time are left unset rather than blank, and the line still saves: the
        // listing holds both lines.
        d = new clsMELVIFEN_Cat_Tarifa { ID_PersonaEntidad = ent, ID_Tabulador = a, TabDet_Monto = 200, ID_PersonaUsuario = 1 };   // unit and delivery time unset
        Assert.True(d.guardaDetalle());
        Assert.True(d.MuestraTodosDet());
        Assert.Equal(2, d.dsResultado.Tables[0].Rows.Count);
        // With origin alone, guardaCabecera still returns true; the refusal arrives as ErrorDesc
        // in the first result row.
        var bad = new clsMELVIFEN_Cat_Tarifa { ID_PersonaEntidad = ent, ID_EstadoOrigen = 1, ID_PersonaUsuario = 1 };
        Assert.True(bad.guardaCabecera());
        Assert.Equal("El origen, el destino y la entidad de negocio son obligatorios", bad.dsResultado.Tables[0].Rows[0]["ErrorDesc"]);
    }
}
