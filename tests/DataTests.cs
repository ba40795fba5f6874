/*
 * Checks the base data class clsFHL_ClaseBase on its own: the server clock, a country lookup,
 * explicit transactions and how Error/ErrorDesc are read back. Statements are set through
 * Sentencia and run by GeneraSet or ExecConResultadoStd. Each transaction is opened and closed on
 * the same object that runs its statements.
 */
using System;
using Xunit;

public class DataTests
{
    [Fact]
    public void ServerGetDate_returns_the_database_time()
    {
        // NOW() from FH_ADS is the reference time. The class's time must be within five seconds
        // either way, which covers the gap between the two round trips.
        DateTime db = (DateTime)TestDb.Query("FH_ADS", "SELECT NOW() AS n").Rows[0]["n"];
        DateTime got = clsFHL_ClaseBase.ServerGetDate();
        Assert.InRange((got - db).TotalSeconds, -5, 5);
    }

    [Fact]
    public void CargaPais_returns_the_countries_and_filters_by_description()
    {
        string a = TestDb.Unique("Pa"), b = TestDb.Unique("Pb");
        // ID_Pais and Pai_Clave both take the first ten characters of each key. The descriptions
        // add a suffix, so the filter below has to match on part of the text.
        TestDb.Query("FH_RENVEVEL", "INSERT INTO MELVIFEN_Pais (ID_Pais, Pai_Clave, Pai_Descripcion) VALUES (@p0, @p0, @p1), (@p2, @p2, @p3)",
            a.Substring(0, 10), a + " norte", b.Substring(0, 10), b + " sur");
        // Empty id and description produce a list in which both new rows must appear.
        var pais = new clsMELVIFEN_Cat_Pais { BasedeDatos = "FH_RENVEVEL", ID_Pais = "", Pai_Descripcion = "" };
        Assert.True(pais.CargaPais().Tables[0].Select("Pai_Descripcion IN ('" + a + " norte', '" + b + " sur')").Length == 2);
        // The description filter a matches a + " norte" but not b's row, as the single-row check
        // confirms.
        pais.Pai_Descripcion = a;
        var rows = pais.CargaPais().Tables[0];
        Assert.Single(rows.Rows);
        Assert.Equal(a + " norte", rows.Rows[0]["Pai_Descripcion"]);
    }

    [Fact]
    public void BeginTransaction_starts_again_on_the_same_object_after_a_commit()
    {
        // After Commit, the same object must be able to begin a second transaction, which is then
        // rolled back to close it.
        var tx = new clsFHL_ClaseBase("FH_RENVEVEL");
        Assert.True(tx.BeginTransaction());
        Assert.True(tx.Commit());
        Assert.True(tx.BeginTransaction());
        Assert.True(tx.Rollback());
    }

    [Fact]
    public void BeginTransaction_then_Rollback_leaves_no_row_and_a_failing_statement_raises_SqlException()
    {
        var tx = new clsFHL_ClaseBase("FH_RENVEVEL");
        Assert.True(tx.BeginTransaction());
        tx.Sentencia = "INSERT INTO MELVIFEN_Pais (ID_Pais, Pai_Descripcion) VALUES ('RBTEST', 'rollback')";
        tx.GeneraSet();
        tx.Sentencia = "SELECT COUNT(*) AS n FROM MELVIFEN_Pais WHERE ID_Pais = 'RBTEST'";
        // Inside the transaction, the same object's count sees the uncommitted insert; COUNT(*)
        // comes back as a 64-bit integer, hence 1L.
        Assert.Equal(1L, tx.GeneraSet().Tables[0].Rows[0]["n"]);
        Assert.True(tx.Rollback());
        // A separate TestDb query, run after Rollback, finds no row.
        Assert.Equal(0, TestDb.Query("FH_RENVEVEL", "SELECT * FROM MELVIFEN_Pais WHERE ID_Pais = 'RBTEST'").Rows.Count);

        var bad = new clsFHL_ClaseBase("FH_RENVEVEL") { Sentencia = "SELECT * FROM MELVIFEN_NoExiste" };
        // A statement on an unknown table makes GeneraSet throw SqlException, and the message
        // names the table.
        var ex = Assert.Throws<System.Data.SqlClient.SqlException>(() => bad.GeneraSet());
        Assert.Contains("MELVIFEN_NoExiste", ex.Message, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void ExecConResultadoStd_reads_Error_and_ErrorDesc_from_the_last_of_several_result_sets()
    {
        // With two result sets, ExecConResultadoStd keeps both in Resultado and takes Error 0 and
        // ErrorDesc from the last one, returning true.
        var ok = new clsFHL_ClaseBase("FH_RENVEVEL") { Sentencia = "SELECT 'MEX' AS ID_Pais; SELECT 0 AS Error, 'Guardado' AS ErrorDesc" };
        Assert.True(ok.ExecConResultadoStd());
        Assert.Equal(2, ok.Resultado.Tables.Count);
        Assert.Equal("Guardado", ok.MensajeDeResultado);

        // Error 1 makes it return false, and ErrorDesc is still copied into MensajeDeResultado.
        var refused = new clsFHL_ClaseBase("FH_RENVEVEL") { Sentencia = "SELECT 1 AS Error, 'La clave ya existe' AS ErrorDesc" };
        Assert.False(refused.ExecConResultadoStd());
        Assert.Equal("La clave ya existe", refused.MensajeDeResultado);
    }
}
