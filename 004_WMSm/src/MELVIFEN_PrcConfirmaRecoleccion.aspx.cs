/*
 * Code-behind whose load handler does nothing, so this page's controls render only as the markup
 * declares them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WMS_m
{
    public partial class MELVIFEN_PrcConfirmaRecoleccion : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
