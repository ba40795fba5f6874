/*
 * Adds DropDownList extension methods that fill a combo from a query and put a placeholder first.
 * Each loader sets the value and text field names, runs a catalog query on an object bound to the
 * given database, and hands the DataSet to EnlazaYAgregaSeleccione, which rebinds the list and
 * inserts the placeholder.
 */
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public static class clsMELVIFEN_Combo_Extensiones
{
    public static void ShipmentStatus_CargaCombo(this DropDownList cb, string BaseDeDatos)
    {
        clsMELVIFEN_B2B_ShipmentStatus o = new clsMELVIFEN_B2B_ShipmentStatus(BaseDeDatos, 1);
        cb.DataValueField = "ID_B2B_ShipmentStatus";
        cb.DataTextField = "ClaveDescripcion";
        cb.EnlazaYAgregaSeleccione(o.Consulta());
    }

    public static void Carrier_CargaCombo_OnTransit(this DropDownList cb, string BaseDeDatos)
    {
        clsMELVIFEN_Cat_Transportista o = new clsMELVIFEN_Cat_Transportista();
        o.BaseDeDatos = BaseDeDatos;
        cb.DataValueField = "id_Carrier";
        cb.DataTextField = "Car_Descripcion";
        cb.EnlazaYAgregaSeleccione(o.Consulta_OnTransit());
    }

    /// <summary>
    /// After binding, replaces the placeholder selection with
    /// ID_B2B_ShipmentStatus_Combo_Posiciona, which is read after asignaValores runs.
    /// </summary>
    public static void ShipmentStatus_CargaCombo_OnTransit_Ordenado(this DropDownList cb, string BaseDeDatos, int ID_Incidencia)
    {
        clsMELVIFEN_B2B_ShipmentStatus o = new clsMELVIFEN_B2B_ShipmentStatus(BaseDeDatos, 1);
        o.ID_Incidencia = ID_Incidencia;
        cb.DataValueField = "ID_B2B_ShipmentStatus";
        cb.DataTextField = "ClaveDescripcion";
        cb.EnlazaYAgregaSeleccione(o.Consulta_OnTransit_Ordenado());
        o.asignaValores();
        cb.SelectedValue = o.ID_B2B_ShipmentStatus_Combo_Posiciona.ToString();
    }

    public static void Estado_CargaCombo_OnTransit(this DropDownList cb, string BaseDeDatos, string Ciu_Ciudad)
    {
        clsMELVIFEN_Cat_Estado oEst = new clsMELVIFEN_Cat_Estado();
        oEst.BasedeDatos = BaseDeDatos;
        oEst.Ciu_Ciudad = Ciu_Ciudad;
        cb.DataValueField = "ID_Estado";
        cb.DataTextField = "Ciu_Ciudad";
        cb.EnlazaYAgregaSeleccione(oEst.ConsultaOnTransit());
    }

    public static void PortType_CargaCombo(this DropDownList cb, string BaseDeDatos)
    {
        clsMELVIFEN_B2B_PortType o = new clsMELVIFEN_B2B_PortType(BaseDeDatos, 1);
        cb.DataValueField = "ID_B2B_PortType";
        cb.DataTextField = "ClaveDescripcion";
        cb.EnlazaYAgregaSeleccione(o.Consulta());
    }

    /// <summary>
    /// Clears the selection and binds null before binding the new set. With DataMember left empty,
    /// a DataSet source binds its first table. The placeholder is added after the last bind,
    /// because binding rebuilds the item list, and here it always uses the English text.
    /// </summary>
    public static void EnlazaYAgregaSeleccione(this DropDownList cb, DataSet setDeDatos)
    {
        cb.ClearSelection();
        cb.DataSource = null;
        cb.DataBind();
        cb.DataSource = setDeDatos;
        cb.DataBind();
        agregaSeleccione(cb, "en-us");
    }

    static void agregaSeleccione(this DropDownList cb)
    {
        agregaSeleccione(cb, "es-mx");
    }

    /// <summary>
    /// Inserts the placeholder at index 0 with value -1 and selects it, so a SelectedValue of -1
    /// means nothing has been chosen. Unknown language keys get the Spanish text.
    /// </summary>
    static void agregaSeleccione(this DropDownList cb, string claveIdioma)
    {
        string strMensaje = "Seleccione...";
        switch (claveIdioma)
        {

            case "en-us":   //Ingles
                strMensaje = "Select...";
                break;
            case "es-mx":   //Español
                strMensaje = "Seleccione...";
                break;
            default:
                strMensaje = "Seleccione...";
                break;
        }

        cb.Items.Insert(0, new ListItem(strMensaje, "-1"));
        cb.SelectedValue = "-1";
    }
}
