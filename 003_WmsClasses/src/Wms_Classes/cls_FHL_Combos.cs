/*
 * Extension methods that fill DropDownList and HtmlInputText controls from catalog classes and
 * read or set the list's selection. Each loader reads the database name, and usually the user id,
 * from the ASP.NET session, copies them onto a catalog object, calls its query method and binds
 * the returned DataSet. With DataMember left empty, binding takes the DataSet's first table. After
 * binding most loaders pick a fixed default value, some by text, value or a default flag in the
 * data. setValue and SelectedValueInt let callers change or read the selection without handling
 * missing items or non-numeric values themselves.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace Wms_Classes
{
    /// <summary>
    /// Summary description for cls_FHL_Combos
    /// </summary>
    public static class cls_FHL_Combos
    {
        /// <summary>
        /// Carga Combo de Cedis
        /// Muestra el que esta asignado por default
        /// </summary>
        /// <param name="ddl"></param>
        public static void Cedis_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            // Entity id 0 and the argument 1 are the fixed filters for the cedis query.
            clsMELVIFEN_Cat_Cedis obj = new clsMELVIFEN_Cat_Cedis();
            System.Data.DataSet ds;
            int Cont = 0;

            // The empty catch swallows everything, including a missing sBase session entry or an
            // empty Tables collection, and leaves the list as it was.
            try
            {
                obj.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
                obj.ID_PersonaEntidad = 0;

                ds = obj.ConsultaCatCedis(1);

                // Binds only when rows exist, so an empty result keeps any items already in the
                // list.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ddl.DataValueField = "ID_Cedis";
                    ddl.DataTextField = "Cedis_Descripcion";
                    ddl.DataSource = ds;
                    ddl.DataBind();

                    // Selects the first row whose Cedis_Default trims to "1" and stops. For rows
                    // (3,"0"), (7,"1"), (9,"1") it selects 7. With no such row the list shows its
                    // first item.
                    for (Cont = 0; Cont <= ds.Tables[0].Rows.Count - 1; Cont++)
                    {
                        if (ds.Tables[0].Rows[Cont]["Cedis_Default"].ToString().Trim() == "1")
                        {
                            ddl.SelectedValue = ds.Tables[0].Rows[Cont]["ID_Cedis"].ToString().Trim();
                            break;
                        }
                    }


                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Carga Combo Prioridad
        /// </summary>
        /// <param name="ddl"></param>
        public static void Prioridad_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsFHL_Cat_Prioridad obj = new clsFHL_Cat_Prioridad();
            // ToString on a missing sBase entry throws NullReferenceException, and nothing in this
            // method catches it.
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            System.Data.DataSet ds = obj.CargaCombo();
            ddl.DataValueField = "ID_prioridad";
            ddl.DataTextField = "Pri_Nombre";
            ddl.DataSource = ds;
            ddl.DataBind();
            // Setting SelectedValue after DataBind to a value that no item has throws
            // ArgumentOutOfRangeException, so the bound catalog must contain id 1.
            ddl.SelectedValue = "1";

        }

        /// <summary>
        /// Carga Combo Transportista
        /// </summary>
        /// <param name="ddl"></param>
        public static void Transportista_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Transportista obj = new clsMELVIFEN_Cat_Transportista();
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            // int.Parse throws FormatException when ID_Persona is not numeric.
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet ds = obj.CargaCombo();
            ddl.DataValueField = "ID_Transportista";
            ddl.DataTextField = "Tra_Descripcion";
            ddl.DataSource = ds;
            ddl.DataBind();
            ddl.SelectedValue = "1";
        }
        /// <summary>
        /// Carga Combo Procedimiento tipo "S"
        /// </summary>
        /// <param name="ddl"></param>
        public static void Procedimiento_CargaCombo_TipoSalida(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsFH_Cat_Procedimiento obj = new clsFH_Cat_Procedimiento();
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            // Pro_Tipo "S" limits the procedures to that type.
            obj.Pro_Tipo = "S";
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet ds = obj.CargaCombo();
            ddl.DataValueField = "ID_procedimiento";
            ddl.DataTextField = "Pro_Nombre";
            ddl.DataSource = ds;
            ddl.DataBind();
            // Same SelectedValue rule after binding: the loaded list must contain "12".
            ddl.SelectedValue = "12";

        }
        public static void Procedimiento_CargaCombo_TipoDistribucion(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsFH_Cat_Procedimiento obj = new clsFH_Cat_Procedimiento();
            int ID_Roll;
            int ID_UsuarioLogeado;
            
            // TryParse turns unparsable text into 0 instead of throwing, unlike the int.Parse used
            // by the other loaders; a missing session entry still throws at ToString.
            Int32.TryParse(System.Web.HttpContext.Current.Session["ID_Roll"].ToString(),out ID_Roll);
            Int32.TryParse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString(), out ID_UsuarioLogeado);
            
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            obj.Pro_Tipo = "D";
            obj.ID_Roll = ID_Roll;
            obj.ID_PersonaUsuario = ID_UsuarioLogeado;
            
            // Uses CargaCombo_Mobil with Pro_Tipo "D" and the role, and the value field here is
            // spelled ID_Procedimiento.
            System.Data.DataSet ds = obj.CargaCombo_Mobil();
            ddl.DataValueField = "ID_Procedimiento";
            ddl.DataTextField = "Pro_Nombre";
            ddl.DataSource = ds;
            ddl.DataBind();
                // The bound list must contain "16", or this assignment throws.
                ddl.SelectedValue = "16";
           
        }
         

        /// <summary>
        /// Carga Combo Estatus, Tipo estatus "1"
        /// </summary>
        /// <param name="ddl"></param>
        public static void Estatus_CargaCombo_123(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Estatus obj = new clsMELVIFEN_Cat_Estatus();
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            // Tipo 1 selects the status group loaded here; the list must contain id 1.
            obj.Tipo = 1;
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet ds = obj.CargaCombo();
            ddl.DataValueField = "ID_Estatus";
            ddl.DataTextField = "Est_Nombre";
            ddl.DataSource = ds;
            ddl.DataBind();
            ddl.SelectedValue = "1";

        }

        /// <summary>
        /// Carga Combo Estatus, Tipo estatus "2"
        /// </summary>
        /// <param name="ddl"></param>
        public static void Estatus_CargaCombo_12(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Estatus obj = new clsMELVIFEN_Cat_Estatus();
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            // Same as Estatus_CargaCombo_123 except Tipo 2.
            obj.Tipo = 2;
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet ds = obj.CargaCombo();
            ddl.DataValueField = "ID_Estatus";
            ddl.DataTextField = "Est_Nombre";
            ddl.DataSource = ds;
            ddl.DataBind();
            ddl.SelectedValue = "1";

        }

        /// <summary>
        /// Carga Combo Entidad Negocio Direccion
        /// </summary>
        /// <param name="ddl"></param>
        public static void EntidadNegocioDireccion_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl) 
        {
            //Se llama a la que recibe parametros con un valor vacio
            EntidadNegocioDireccion_CargaCombo(ddl, "");
        }

        /// <summary>
        /// Carga Combo Entidad Negocio Direccion, dependiendo del Id_Entidadnegocio
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="ID_EntidadNegocio"></param>
        public static void EntidadNegocioDireccion_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl, string ID_EntidadNegocio)
        {
            // Target of TryParse. It is 0 whenever parsing fails.
            int outValidationParameter;
            clsFHL_CatEntidadNegocioDireccion obj = new clsFHL_CatEntidadNegocioDireccion();
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["id_persona"].ToString());
            // Both branches of the conditional yield the out value, so "" or non-numeric text
            // becomes 0 and the query runs with entity 0.
            obj.ID_EntidadNegocio = (int.TryParse(ID_EntidadNegocio, out outValidationParameter)) ? outValidationParameter : outValidationParameter;
            obj.Tipo = 1;
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["id_Persona"].ToString());
            
            DataSet ds = obj.ConsultaEntidadNegocioDireccion();

            // Clears the old selection before rebinding so it does not carry over to the new
            // items.
            ddl.ClearSelection();
            ddl.DataValueField = "ID_EntidadNegocioDireccion";
            ddl.DataTextField = "End_Calle";
            ddl.DataSource = ds;
            ddl.DataBind();
          
            // The try lets a list without an item "1" stay bound with no selection instead of
            // throwing.
            try
            {
                ddl.SelectedValue = "1";
            }
            catch
            {

            }
        }

        /// <summary>
        /// asigna el Texto del Contacto para el DropDownList seleccionado,
        /// valida si el combo existe para sustraer el valor, se hace de esta
        /// forma xq el combo se pobla bajo evento
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="ID_EntidadNegocio"></param>
        /// <param name="ID_EntidadNegocioDireccion"></param>
        public static void EntidadNegocioDireccion_CargaContacto(this System.Web.UI.HtmlControls.HtmlInputText txt, string ID_EntidadNegocio, string ID_EntidadNegocioDireccion)
        {
            int outValidationParameterEN, outValidationParameterEND;
            clsFHL_CatEntidadNegocioDireccion obj = new clsFHL_CatEntidadNegocioDireccion();

            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            // Same 0 fallback for unparsable ids as the list loader.
            obj.ID_EntidadNegocio = (int.TryParse(ID_EntidadNegocio, out outValidationParameterEN)) ? outValidationParameterEN : outValidationParameterEN;
            obj.ID_EntidadNegocioDireccion = (int.TryParse(ID_EntidadNegocioDireccion, out outValidationParameterEND)) ? outValidationParameterEND : outValidationParameterEND;
            // Tipo 2 asks for one specific address, where the list loader uses Tipo 1.
            obj.Tipo = 2;
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            DataSet ds = obj.ConsultaEntidadNegocioDireccion();
            // Cleared first so that a lookup returning no rows leaves the box empty instead of
            // keeping the previous contact; only the first row's End_contacto is used.
            txt.Value = "";

            if (ds.Tables[0].Rows.Count > 0)
            {
                txt.Value = ds.Tables[0].Rows[0]["End_contacto"].ToString();

            }
        }

        /// <summary>
        /// Carga Combo de Entidad de Negocio Por El que se le pasa(0 Tipo y 2 Productor)
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="intID_EntidadNegocioTipo"></param>
        /// <param name="strBuscado"></param>
        public static void EntidadNegocio_Carga_EntidadNegocioTipo(this System.Web.UI.WebControls.DropDownList ddl, int intID_EntidadNegocioTipo, string strBuscado)
        {


            clsMELVIFEN_Cat_Cliente obj = new clsMELVIFEN_Cat_Cliente();

            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            obj.ID_EntidadNegocioTipo = intID_EntidadNegocioTipo;
            // Trim throws NullReferenceException on null, so callers pass "" when there is no
            // filter, as the two-argument overload does.
            obj.ls_Busqueda = strBuscado.Trim();

            DataSet ds = obj.CargaCombo();
            ddl.DataValueField = "ID_EntidadNegocio";
            ddl.DataTextField = "Ene_RazonSocial";
            ddl.DataSource = ds;
            ddl.DataBind();





        }

        /// <summary>
        /// Carga Combo de Entidad de Negocio Por El que se le pasa(0 Tipo y 2 Productor)
        /// Sobrecarga para pasar un solo parametro
        /// 
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="intID_EntidadNegocioTipo"></param>
        public static void EntidadNegocio_Carga_EntidadNegocioTipo(this System.Web.UI.WebControls.DropDownList ddl, int intID_EntidadNegocioTipo)
        {
            // Binds with no search filter.
            EntidadNegocio_Carga_EntidadNegocioTipo(ddl, intID_EntidadNegocioTipo, "");
        }

        /// <summary>
        /// Carga Combo de Localidad
        /// </summary>
        /// <param name="ddl"></param>
        public static void EntidadNegocio_CargaClienteOrigen(this System.Web.UI.WebControls.DropDownList ddl)
        {

            // Binds once by a fixed search text, then, depending on the trimmed sBase name, keeps
            // that list or rebinds it and picks a default item. For the first name tested nothing
            // is selected.
            clsMELVIFEN_Cat_Cliente obj = new clsMELVIFEN_Cat_Cliente();
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            obj.ls_Busqueda = "FENRADEX LOGISTICA";
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet ds = obj.CargaCombo();
            ddl.DataValueField = "ID_EntidadNegocio";
            ddl.DataTextField = "Ene_RazonSocial";
            ddl.DataSource = ds;
            ddl.DataBind();
            
            // Cleared after the first bind, so only the branches below choose an item.
            ddl.ClearSelection();
            if (System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() != "FH_TELBEDOR")
            {
                // For these two names the list is bound again. For the first one ls_Busqueda is
                // unchanged, so the same query repeats and nothing is selected.
                if (System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() == "FH_ELVERIX" || System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() == "FH_PRIRORIX")
                {
                    if (System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() == "FH_PRIRORIX")
                        obj.ls_Busqueda = "prirorix Scientific Almacen";
                    ds = obj.CargaCombo();
                    ddl.DataValueField = "ID_EntidadNegocio";
                    ddl.DataTextField = "Ene_RazonSocial";
                    ddl.DataSource = ds;
                    ddl.DataBind();
                    if (System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() == "FH_PRIRORIX")
                    {
                        ddl.ClearSelection();
                        // FindByText returns null when no item has this exact text, and setting
                        // Selected on null throws; this branch has no try.
                        ddl.Items.FindByText("Prirorix Scientific Almacen").Selected = true;
                    }

                }
                else
                {
                    // Unlike the other checks this one upper-cases without trimming, so
                    // surrounding spaces in sBase make it fail.
                    if (System.Web.HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_ADUANA_AEPTO")
                    {
                        obj.ls_Busqueda = "FENRADEX Aduana  Aeropuerto";
                        ds = obj.CargaCombo();
                        ddl.DataValueField = "ID_EntidadNegocio";
                        ddl.DataTextField = "Ene_RazonSocial";
                        ddl.DataSource = ds;
                        ddl.DataBind();
                        ddl.ClearSelection();
                        // Same null rule as FindByText: if no item has value "526", this line
                        // throws.
                        ddl.Items.FindByValue("526").Selected = true;
                        
  
                    }
                    else
                    {
                        // For every other database name, the item matching the first search text
                        // is selected if it exists; a failed lookup is ignored.
                        try
                        {
                            ddl.Items.FindByText("FENRADEX LOGISTICA").Selected = true;
                        }
                        catch (Exception)
                        {

                        }
                    }
                }


                

            }

        }

        /// <summary>
        /// Muestra el Valor seleccionado del dropdownlist pasado
        /// </summary>
        /// <param name="ddl"></param>
        public static bool setValue(this System.Web.UI.WebControls.DropDownList ddl, int newSelectedValueInt)
        {

            // Converts the number with ToString and defers to the string overload.
            return setValue(ddl, newSelectedValueInt.ToString());
        }


        /// <summary>
        /// Clears first, so after a false return no item is explicitly selected. FindByValue
        /// returns null for an unknown value, and the NullReferenceException that follows is caught
        /// and reported as false.
        /// </summary>
        public static bool setValue(this System.Web.UI.WebControls.DropDownList ddl, string newSelectedValue)
        {
            try
            {
                ddl.ClearSelection();
                ddl.Items.FindByValue(newSelectedValue).Selected = true;

                return true;
            }
            catch
            {

                return false;
            }

        }


        /// <summary>
        /// Regresa El valor en Int del dropdownlist
        /// regresa un -1 en caso de no existir
        /// </summary>
        /// <param name="ddl"></param>
        /// <returns></returns>
        public static int SelectedValueInt(this System.Web.UI.WebControls.DropDownList ddl)
        {
            // -1 covers empty, non-numeric and out-of-range values, and it cannot be told apart
            // from a real item whose value is "-1", such as the "Seleccione..." placeholder.
            int intReturn = -1;

            try
            {
                intReturn = int.Parse(ddl.SelectedValue);
            }
            catch
            {
                intReturn = -1;
            }



            return intReturn;
        }

        /// <summary>
        /// Carga Combo de Producto Negocio
        /// </summary>
        /// <param name="ddl"></param>
        public static void ProductoNegocio_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_ProductoNegocio obj = new clsMELVIFEN_Cat_ProductoNegocio();
            obj.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            DataSet ds = obj.Consulta();
            ddl.DataValueField = "ID_ProductoNegocio";
            ddl.DataTextField = "Pdn_Nombre";
            ddl.DataSource = ds;
            ddl.DataBind();
            // Inserted after binding so the placeholder stays at index 0, above the bound items.
            ddl.Items.Insert(0, new ListItem("Seleccione...", "-1"));
        }


        /// <summary>
        /// Carga combo de Productos Defeccion
        /// </summary>
        /// <param name="ddl"></param>
        public static void ProductoFamilia_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl, string strBuscado)
        {
            clsFHL_Cat_Producto obj = new clsFHL_Cat_Producto();

            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            obj.Prd_ClaveProducto = strBuscado.Trim();
            // Product business 2 and Tipo "3" (family search) are fixed filters.
            obj.ID_ProductoNegocio = 2;
            obj.Tipo = "3";  //Busqueda por familia productos

            DataSet ds = obj.BuscaProducto(); ;
            ddl.DataValueField = "ID_Producto";
            ddl.DataTextField = "Concatenacion";
            ddl.DataSource = ds;
            ddl.DataBind();
            ddl.Items.Insert(0, new ListItem("Seleccione...", "-1"));
            // Selects the placeholder. FindByValue returns the first match, index 0, even if the
            // bound data also contains "-1".
            setValue(ddl, -1);
        }

        /// <summary>
        /// Carga combo de Producto (Se cambio filtro a Tipo = 3, ya que en GetData estaba hard coded, generaba incoherencia)
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="strBuscado"></param>
        public static void Producto_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl, string strBuscado)
        {
            clsFHL_Cat_Producto obj = new clsFHL_Cat_Producto();

            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            obj.Prd_ClaveProducto = strBuscado.Trim();
            // Tipo "3" is set here, and this list gets no placeholder item.
            obj.Tipo = "3";

            DataSet ds = obj.Producto_Disponible(); ;
            ddl.DataValueField = "ID_Producto";
            ddl.DataTextField = "Concatenacion";
            ddl.DataSource = ds;
            ddl.DataBind();
        }

        /// <summary>
        /// Carga Combo de Localidad
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="strBuscado"></param>
        public static void EntidadNegocio_CargaClienteDestino(this System.Web.UI.WebControls.DropDownList ddl, string strBuscado)
        {
            clsMELVIFEN_Cat_Cliente obj = new clsMELVIFEN_Cat_Cliente();
            obj.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            // The search text is passed untrimmed, unlike the other search loaders.
            obj.ls_Busqueda = strBuscado;
            obj.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_persona"].ToString());

            var ds = obj.CargaCombo();
            ddl.DataValueField = "ID_EntidadNegocio";
            ddl.DataTextField = "Ene_RazonSocial";
            ddl.DataSource = ds;
            ddl.DataBind();
        }
    }
}
