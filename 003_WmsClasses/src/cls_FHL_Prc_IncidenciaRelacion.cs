/*
 * Links an incident to a child incident, removes that link, or lists the links of an incident, all
 * through stored procedures in the database named by BaseDatos, which must be set first.
 * agregaRelacion and eliminaRelacion share one private call and differ only in the leading option
 * number, 1 or 2. Every call fills and returns the shared ds field.
 */
using System;
using System.Data;

public class cls_FHL_Prc_IncidenciaRelacion
    {
        private DataAccess loData = new DataAccess();
        private DataSet ds = new DataSet();

        protected int vID_IncidenciaRelacion = 0;
        protected int vID_PersonaUsuario = 0;
        protected int vID_Estatus = 0;
        protected string vID_Incidencia = "";
        protected string vID_IncidenciaHijo = "";
        protected string vBaseDatos = "";
        protected DateTime vIre_FechaRegistro = DateTime.MinValue;

        public cls_FHL_Prc_IncidenciaRelacion()
        {
        }

        public DataSet IncidenciaRelacionConsulta()
        {
            loData.DataBase = vBaseDatos;

            // ID_Incidencia must not be null: it is trimmed and its quotes are doubled before it
            // goes into the literal.
            loData.Sentencia = "EXEC sp_FHL_IncidenciaRelacionConsulta '" + vID_Incidencia.Trim().Replace("'", "''") + "'";

            loData.GetData(ref ds);

            return ds;
        }
        DataSet IncidenciaRelacion(int opcion)
        {

            loData.DataBase = vBaseDatos;


            // The statement carries the option, both incident ids and ID_PersonaUsuario; e.g.
            // option 1 with ids A1 and B2 and user 5 reads EXEC sp_FHL_IncidenciaRelacion
            // 1,'A1','B2',5.
            loData.Sentencia = "EXEC sp_FHL_IncidenciaRelacion " + opcion.ToString() + ",'" + vID_Incidencia.Trim().Replace("'", "''") + "','" + vID_IncidenciaHijo.Trim().Replace("'", "''") + "'," + vID_PersonaUsuario.ToString(); ;
            loData.GetData(ref ds);
            return ds;
        }
        public DataSet agregaRelacion()
        {
            return IncidenciaRelacion(1);
        }
        public DataSet eliminaRelacion()
        {
            return IncidenciaRelacion(2);
        }
        public string BaseDatos
        {
            get { return vBaseDatos; }
            set { vBaseDatos = value; }
        }
        public int ID_IncidenciaRelacion
        {
            get { return vID_IncidenciaRelacion; }
            set { vID_IncidenciaRelacion = value; }
        }
        public string ID_Incidencia
        {
            get { return vID_Incidencia; }
            set { vID_Incidencia = value; }
        }
        public string ID_IncidenciaHijo
        {
            get { return vID_IncidenciaHijo; }
            set { vID_IncidenciaHijo = value; }
        }
        public int ID_PersonaUsuario
        {
            get { return vID_PersonaUsuario; }
            set { vID_PersonaUsuario = value; }
        }
        public int ID_Estatus
        {
            get { return vID_Estatus; }
            set { vID_Estatus = value; }
        }
        public DateTime Ire_FechaRegistro
        {
            get { return vIre_FechaRegistro; }
            set { vIre_FechaRegistro = value; }
        }
    }
