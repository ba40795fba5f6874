// What the code calls and db/ lacked: the suppliers' invoice folder parameter (melvifen_gestionParametro),
// FH_ADS's person save with the AX-vendor fields, and the database MELVIFEN of a ".4.5" server.
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

public class DbMissingSharedObjectsTests
{
    [Fact]
    public void CopiarDocumentos_Enservidor_copies_the_invoice_into_the_parameters_folder()
    {
        // The temp file holds the supplier name, so reading the copy back proves the content was
        // copied and not just an empty file created.
        string prov = TestDb.Unique("Prov"), doc = Path.GetTempFileName();
        File.WriteAllText(doc, prov);
        // The invoice object is given no database of its own, so TestDb.Session sets FH_RENVEVEL
        // for it.
        TestDb.Session("FH_RENVEVEL");
        string carpeta = new clsMELVIFEN_Ax_Factura { Oc_NombreProveedor = prov, Fac_NombreDocumento = "factura.pdf", Fac_Documento = doc }.CopiarDocumentos_Enservidor();
        // The returned folder is the parameter's base folder joined with the supplier name, and
        // factura.pdf inside it must hold the original text.
        Assert.Equal(Path.Combine("c:\\tmp\\FacturacionProveedores", prov), carpeta);
        Assert.Equal(prov, File.ReadAllText(Path.Combine(carpeta, "factura.pdf")));
    }

    [Fact]
    public void A_FH_ADS_person_saves_with_its_vendor_fields()
    {
        string k = TestDb.Unique("Ads");
        // OptWeb = 1 and the vendor fields go through PersonaCabEditGlobal on FH_ADS; Error 0 in
        // the last result set means the save succeeded.
        DataSet ds = new clsMELVIFEN_Cat_Persona { BasedeDatos = "FH_ADS", OptWeb = 1, Per_Nombre = k, Per_Alias = k, ID_PersonaUsuario = 1,
            Per_CodigoAx_Proveedor = "AX-" + k, ID_EntidadNegocioTipo = 3, Per_Marcacion = "M1" }.PersonaCabEditGlobal();
        Assert.Equal("0", ds.Tables[ds.Tables.Count - 1].Rows[0]["Error"].ToString());
        // The row is found by alias k and must be unique. The object arrays are compared element
        // by element, so ID_EntidadNegocioTipo has to come back as an int for 3 to match.
        DataRow r = TestDb.Query("FH_ADS", "SELECT * FROM MELVIFEN_Persona WHERE Per_Alias = @p0", k).Rows.Cast<DataRow>().Single();
        Assert.Equal(new object[] { "AX-" + k, 3, "M1" }, new[] { r["Per_CodigoAx_Proveedor"], r["ID_EntidadNegocioTipo"], r["Per_Marcacion"] });
    }

    [Fact]
    public void The_combos_of_a_4_5_server_list_the_MELVIFEN_database()
    {
        // pais is k without its first three characters and serves as the state row's country id.
        string k = TestDb.Unique("Mel"), pais = k.Substring(3);
        // All five rows go straight into MELVIFEN; the classes below get no database name, only
        // the entity id.
        TestDb.Query("MELVIFEN", "INSERT INTO MELVIFEN_Cedis (Cedis_Descripcion) VALUES (@p0)", k);
        TestDb.Query("MELVIFEN", "INSERT INTO MELVIFEN_Estado (ID_Pais, Edo_Descripcion) VALUES (@p0, @p1)", pais, k);
        TestDb.Query("MELVIFEN", "INSERT INTO MELVIFEN_Moneda (Mon_Descripcion, Mon_Facturacion) VALUES (@p0, 1)", k);
        TestDb.Query("MELVIFEN", "INSERT INTO MELVIFEN_TipoServicioDistribucion (Tsd_Descripcion) VALUES (@p0)", k);
        TestDb.Query("MELVIFEN", "INSERT INTO MELVIFEN_VehiculoFamilia (Vif_Descripcion) VALUES (@p0)", k);
        // OtraEmpresa returns an entity id for a server string ending in .4.5; each class below,
        // given only that id, must list exactly the row with key k from MELVIFEN.
        int ent = CatalogsFtoZTestsOtroServidor.OtraEmpresa("127.0.0.1\\X.4.5,1433");
        Assert.Equal(new[] { k }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Cedis { ID_PersonaEntidad = ent, Cedis_Descripcion = k }.ConsultaCatCedis(1), "Cedis_Descripcion", k));
        Assert.Equal(new[] { k }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Estado { ID_PersonaEntidad = ent, ID_Pais = pais }.CargaEstadoCiudad(), "Edo_Descripcion", k));
        Assert.Equal(new[] { k }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_Moneda { ID_PersonaEntidad = ent }.CargaComboMonedasFacturacion(), "Mon_Descripcion", k));
        Assert.Equal(new[] { k }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_TipoServicioDistribucion { ID_PersonaEntidad = ent }.CargaCombo(), "Tsd_Descripcion", k));
        Assert.Equal(new[] { k }, CatalogsFtoZTests.Col(new clsMELVIFEN_Cat_VehiculoFamilia { ID_PersonaEntidad = ent, Vif_Descripcion = k }.CargaCombo(), "Vif_Descripcion", k));
    }
}
