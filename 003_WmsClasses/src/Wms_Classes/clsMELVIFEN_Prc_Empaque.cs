/*
 * Each method points the shared DataAccess at BasedeDatos, builds a positional call to
 * sp_MELVIFEN_Empaque with the action number first, fills lds_Empaque through GetData by ref and
 * returns whatever that field then holds. One DataAccess and one DataSet field serve every call on
 * the instance, so a later call reuses the same field. BasedeDatos must be set before any call,
 * and id_incidencia before the calls that send it, because a null id_incidencia throws at Trim.
 * The save and detail calls share one argument layout: incidencia, user, package number, store,
 * status, package id and box type, then the detail fields.
 */
using System;

namespace Wms_Classes
{
    /// <summary>
    /// Packing operations for one incidencia. Every call runs sp_MELVIFEN_Empaque, and the first
    /// positional argument picks the action: 1 stores, 2 statuses, 3 save package, 4 packages, 5
    /// box types, 6 products, 7 processed values, 8 package detail, 9 save detail.
    /// </summary>
    public class clsMELVIFEN_Prc_Empaque
    {
        #region Propiedades

        /// <summary>
        /// Backing fields for the public properties; they hold whatever the caller last set and are
        /// read only when a statement is built.
        /// </summary>
        string lSt_DataBase;
        string lSt_id_incidencia;
        string lSt_NEmpaque;
        Int32 lSt_ID_PersonaUsuario;
        Int32 lSt_ID_Tienda;
        Int32 lSt_ID_Estatus;
        Int32 lSt_id_OrdenSalidaDetalleEmpaque;
        Int32 lSt_ID_TipoCaja;

        Int32 lSt_id_OrdenSalidaDetalleEmpaqueDetalle;
        Int32 lSt_id_producto;
        Int32 lSt_id_procesado;
        /// <summary>
        /// A float quantity, written out with invariant culture by GuardaDetalleEmpaque.
        /// </summary>
        float lSt_cantidad;


        /// <summary>
        /// Reused by every method as the ref target of GetData, so each call's result lands in this
        /// one field.
        /// </summary>
        System.Data.DataSet lds_Empaque;

        /// <summary>
        /// Created once per instance and shared by all methods; each method sets its DataBase again
        /// before running.
        /// </summary>
        DataAccess loData = new DataAccess();
        #endregion


        public clsMELVIFEN_Prc_Empaque()
        {
        }

        public System.Data.DataSet CargaTiendas()
        {
            loData.DataBase = BasedeDatos;
            // Action 1 sends only the incidencia, trimmed and with quotes doubled; for example "
            // AB'C " is sent as 'AB''C'.
            loData.Sentencia = "sp_MELVIFEN_Empaque 1,'" + id_incidencia.Trim().Replace("'", "''") + "' ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }

        public System.Data.DataSet CargaEstatus()
        {
            loData.DataBase = BasedeDatos;
            // Action 2 takes no arguments beyond the action number.
            loData.Sentencia = "sp_MELVIFEN_Empaque 2 ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }


        public System.Data.DataSet GuardaEmpaque()
        {
            loData.DataBase = BasedeDatos;
            // Eight positional arguments, for example 3,'INC1',12,'P-01',4,1,0,2 for user 12,
            // package 'P-01', store 4, status 1, package id 0 and box type 2. NEmpaque is trimmed
            // as well, so a null value throws.
            loData.Sentencia = "sp_MELVIFEN_Empaque 3,'" + id_incidencia.Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString() + ",'" + NEmpaque.Trim().Replace("'", "''") + "'," + ID_Tienda.ToString() + "," + ID_Estatus.ToString() + "," + id_OrdenSalidaDetalleEmpaque.ToString() + "," + ID_TipoCaja.ToString() + " ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }

        public System.Data.DataSet CargaEmpaque()
        {
            loData.DataBase = BasedeDatos;
            // Action 4 sends the incidencia in the same form as actions 1 and 6.
            loData.Sentencia = "sp_MELVIFEN_Empaque 4,'" + id_incidencia.Trim().Replace("'", "''") + "' ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }

        public System.Data.DataSet CargaTipoEmpaque()
        {
            loData.DataBase = BasedeDatos;
            // Action 5 takes no arguments beyond the action number.
            loData.Sentencia = "sp_MELVIFEN_Empaque 5 ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }

        public System.Data.DataSet CargaProducto()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_Empaque 6,'" + id_incidencia.Trim().Replace("'", "''") + "' ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }

        public System.Data.DataSet CargaProcesado()
        {
            loData.DataBase = BasedeDatos;
            // Action 7 takes no arguments beyond the action number.
            loData.Sentencia = "sp_MELVIFEN_Empaque 7 ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }

        public System.Data.DataSet CargaDetalleEmpaque()
        {
            loData.DataBase = BasedeDatos;
            // Fills positions 3 to 6 and 8 with 0 or '' so that id_OrdenSalidaDetalleEmpaque lands
            // in seventh place, the same slot that GuardaEmpaque uses for it.
            loData.Sentencia = "sp_MELVIFEN_Empaque 8,'" + id_incidencia.Trim().Replace("'", "''") + "',0,'',0,0," + id_OrdenSalidaDetalleEmpaque.ToString() + ",0 ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }


        public System.Data.DataSet GuardaDetalleEmpaque()
        {
            loData.DataBase = BasedeDatos;
            // Keeps the first eight positions of the save layout, sending '' and 0 for package
            // number, store and box type, then adds the detail id, product, quantity and processed
            // id. With invariant culture a cantidad of 2.5 is sent as '2.5' whatever the machine's
            // culture is, and it is sent quoted.
            loData.Sentencia = "sp_MELVIFEN_Empaque 9,'" + id_incidencia.Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString() + ",'',0," + ID_Estatus.ToString() + "," + id_OrdenSalidaDetalleEmpaque.ToString() + ",0," + id_OrdenSalidaDetalleEmpaqueDetalle.ToString() + "," + id_producto.ToString() + ",'" + cantidad.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'," + id_procesado.ToString() + " ";
            loData.GetData(ref lds_Empaque);
            return lds_Empaque;
        }


        #region Propiedades
        /// <summary>
        /// Copied into loData.DataBase at the start of every method, so changing it affects the
        /// next call.
        /// </summary>
        public string BasedeDatos
        {
            set { lSt_DataBase = value; }
            get { return lSt_DataBase; }
        }

        /// <summary>
        /// Trimmed and escaped in every call that sends it; a null value throws
        /// NullReferenceException at Trim.
        /// </summary>
        public string id_incidencia
        {
            set { lSt_id_incidencia = value; }
            get { return lSt_id_incidencia; }
        }

        public string NEmpaque
        {
            set { lSt_NEmpaque = value; }
            get { return lSt_NEmpaque; }
        }

        public Int32 ID_PersonaUsuario
        {
            set { lSt_ID_PersonaUsuario = value; }
            get { return lSt_ID_PersonaUsuario; }
        }

        public Int32 ID_Tienda
        {
            set { lSt_ID_Tienda = value; }
            get { return lSt_ID_Tienda; }
        }

        public Int32 ID_Estatus
        {
            set { lSt_ID_Estatus = value; }
            get { return lSt_ID_Estatus; }
        }

        public Int32 ID_TipoCaja
        {
            set { lSt_ID_TipoCaja = value; }
            get { return lSt_ID_TipoCaja; }
        }

        /// <summary>
        /// Used as the seventh positional argument by actions 3, 8 and 9.
        /// </summary>
        public Int32 id_OrdenSalidaDetalleEmpaque
        {
            set { lSt_id_OrdenSalidaDetalleEmpaque = value; }
            get { return lSt_id_OrdenSalidaDetalleEmpaque; }
        }

        public Int32 id_OrdenSalidaDetalleEmpaqueDetalle
        {
            set { lSt_id_OrdenSalidaDetalleEmpaqueDetalle = value; }
            get { return lSt_id_OrdenSalidaDetalleEmpaqueDetalle; }
        }

        public Int32 id_producto
        {
            set { lSt_id_producto = value; }
            get { return lSt_id_producto; }
        }

        public Int32 id_procesado
        {
            set { lSt_id_procesado = value; }
            get { return lSt_id_procesado; }
        }

        /// <summary>
        /// Sent only by action 9, formatted with invariant culture.
        /// </summary>
        public float cantidad
        {
            set { lSt_cantidad = value; }
            get { return lSt_cantidad; }
        }
        #endregion


    }
}
