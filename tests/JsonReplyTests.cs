/*
 * Checks that GeneraWst03R, after generaResultado records step 1 with a message, writes result 341
 * and that message into resultadoJson.
 */
using clsXML_Functions;
using Xunit;

public class JsonReplyTests
{
    [Fact]
    public void GeneraWst03R_answers_341_with_the_message_when_the_last_step_failed()
    {
        var wst = new clsMELVIFEN_Wst_03();
        wst.generaResultado(1, "La referencia no existe");
        wst.GeneraWst03R();
        Assert.Equal("{\"CodigoResultado\":\"341\",\"MensajeResultado\":\"La referencia no existe\"}", wst.resultadoJson);
    }
}
