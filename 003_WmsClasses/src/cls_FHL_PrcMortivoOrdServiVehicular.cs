/*
 * Lists and saves service-order reasons in a database fixed by the constructor. MuestraCat filters
 * by the reason text in mot_MotivoServicioVehicular. Guarda inserts or updates one reason, and
 * when the call throws it returns false and fills Error_MotivoServicioVehicular. Each method
 * starts a fresh DataSet in dsMotivo, so a result returned earlier is not changed by a later call.
 */
using System;


public class cls_FHL_PrcMortivoOrdServiVehicular
    {
        private System.Data.DataSet dsMotivo;
        int m_ID = 0;
        int m_ID_PersonaUsuario = 0;
        int m_Id_Estatus = 0;
        string m_mot_MotivoServicioVehicular = "";
        string m_Error_MotivoServicioVehicular = "";
        DateTime m_FechaRegistro = DateTime.Parse("01/01/1900");

        DataAccess oData = new DataAccess();

        public cls_FHL_PrcMortivoOrdServiVehicular()
        {
            oData.DataBase = "FH_DISTRIBUCION";
        }
        public  System.Data.DataSet MuestraCat()
        {
            dsMotivo = new System.Data.DataSet();
            // The filter text must not be null, since it is trimmed; its quotes are doubled.
            oData.Sentencia = "exec sp_OrdServicioVehicularInternoConsulta '" + mot_MotivoServicioVehicular.Trim().Replace("'", "''") + "'";
            oData.GetData(ref dsMotivo);
            return dsMotivo;
        }
        public bool Guarda()
        {
            dsMotivo = new System.Data.DataSet();
            bool Correcto = false;
            // The registration time sent is the server's current local time in yyyyMMdd HH:mm:ss
            // form, not mot_FechaRegistro. Null reason text is sent as an empty string.
            oData.Sentencia = "exec sp_FHL_sp_FHL_Cat_OrdServicioVehicularInterno " + IDMotivoOrdServVehicular.ToString() + "," +
                ID_PersonaUsuario.ToString() + ",'" + (mot_MotivoServicioVehicular ?? "").Replace("'", "''") + "','" + string.Format("{0:yyyyMMdd HH:mm:ss}", DateTime.Now) + "'," +
                ID_Estatus.ToString();
            try
            {
                oData.GetData(ref dsMotivo);
                // With id 0 the new id is read from the result's ID_MotivoOrdServVehicular column.
                // An update does not look at the result, so success there means only that no
                // exception occurred.
                if (IDMotivoOrdServVehicular == 0)
                {
                    IDMotivoOrdServVehicular = int.Parse(dsMotivo.Tables[0].Rows[0]["ID_MotivoOrdServVehicular"].ToString());
                }
                Correcto = true;
            }
            catch (Exception ex)
            {
                Error_MotivoServicioVehicular = ex.Message;
            }
            return Correcto;
        }
        public int IDMotivoOrdServVehicular
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public int ID_PersonaUsuario
        {
            get { return m_ID_PersonaUsuario; }
            set { m_ID_PersonaUsuario = value; }
        }
        public int ID_Estatus
        {
            get { return m_Id_Estatus; }
            set { m_Id_Estatus = value; }
        }
        public string mot_MotivoServicioVehicular
        {
            get { return m_mot_MotivoServicioVehicular; }
            set { m_mot_MotivoServicioVehicular = value; }
        }
        public string Error_MotivoServicioVehicular
        {
            get { return m_Error_MotivoServicioVehicular; }
            set { m_Error_MotivoServicioVehicular = value; }
        }
        public DateTime mot_FechaRegistro
        {
            get { return m_FechaRegistro; }
            set { m_FechaRegistro = value; }
        }
    }
