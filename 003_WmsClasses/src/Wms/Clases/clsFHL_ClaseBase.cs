
/*
 * Runs SQL text built in Sentencia against the database named in BaseDeDatos, keeps the returned
 * DataSet in Resultado and reads a status row with Error and ErrorDesc columns from its last
 * table. Statements run on their own connection through DataAccess unless BeginTransaction or
 * getTran has supplied a connection and transaction, which later Commit or Rollback closes.
 * generaResultado is the common outcome path: it logs, raises OnGeneraResultado, replaces
 * Resultado with a status table and may throw. The ParamAdd overloads read public properties by
 * reflection and append "@name = value" text to Sentencia, and asignaValores copies a result row
 * back into same-named properties.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

public class clsFHL_ClaseBase : clsFHL_Bitacora_Base
{
	#region Miembros y Constructores
	/// <summary>
	/// A single DataAccess is reused by every GeneraSet call, which overwrites its Sentencia and
	/// DataBase before each query.
	/// </summary>
	private DataAccess oDataAccess = new DataAccess();
	/// <summary>
	/// Set by BeginTransaction or getTran and cleared by EndTran; GeneraSet uses this pair only
	/// while transaccionIniciada is also true.
	/// </summary>
	public System.Data.IDbTransaction oTran;
	public System.Data.IDbConnection oConexion;

	public clsFHL_ClaseBase() : base()
	{ }
	public clsFHL_ClaseBase(string _BaseDeDatos) : base()
	{
		this.BaseDeDatos = _BaseDeDatos;
	}
	public clsFHL_ClaseBase(string _BaseDeDatos, int _ID_Estatus) : base()
	{
		this.BaseDeDatos = _BaseDeDatos;
		this.ID_Estatus = _ID_Estatus;
	}
	#endregion
	#region Propiedades
	public string BaseDeDatos { get; set; }
	public string Sentencia { get; set; }
	public string MensajeDeResultado { get; set; }

	public DataSet Resultado { get; set; }
	public bool lanzarExcepciones { get; set; }
	public bool transaccionIniciada { get; set; }
	public int ID_PersonaEntidad { get; set; }
	public int ID_Persona { get; set; }
	public int Tipo { get; set; }
	public int ID_Estatus { get; set; }
	/// <summary>
	/// Holds the code last passed to generaResultado; it is not updated by GeneraSet alone.
	/// </summary>
	public int lastErrorCode { get; set; }
	#endregion

	/// <summary>
	/// Logs the statement before running it. The transactional branch is taken only when the flag,
	/// transaction and connection are all set; otherwise DataAccess fills the local DataSet by
	/// reference. Either result becomes Resultado.
	/// </summary>
	public DataSet GeneraSet()
	{
		DataSet Set = new DataSet();

		Escribe(Sentencia);

		if (this.transaccionIniciada && this.oTran != null && this.oConexion != null)
		{
			oDataAccess.Sentencia = this.Sentencia;
			oDataAccess.DataBase = this.BaseDeDatos;
			Set = oDataAccess.GetData(this.oConexion, this.oTran);
		}
		else
		{
			oDataAccess.Sentencia = this.Sentencia;
			oDataAccess.DataBase = this.BaseDeDatos;
			oDataAccess.GetData(ref Set);
		}
		this.Resultado = Set;

		return Set;
	}
	public delegate void GeneraResultadoEventHandler(object sender, int Error, string ErrorDesc);
	public event GeneraResultadoEventHandler OnGeneraResultado;

	/// <summary>
	/// Reports error 1 through generaResultado when the connection is missing or not open.
	/// </summary>
	protected bool ConnectionClose()
	{
		bool Respuesta = false;
		if (this.oConexion != null && this.oConexion.State == ConnectionState.Open)
		{
			try
			{
				this.oConexion.Close();
			}
			catch (Exception xep)
			{
				generaResultado(1, xep.Message);
				Respuesta = false;
			}
			Respuesta = true;
		}
		else
		{
			generaResultado(1, "La conexción no está abierta.");
			Respuesta = false;
		}
		return Respuesta;
	}
	public bool Commit()
	{
		return this.EndTran(true);
	}
	public bool Rollback()
	{
		return this.EndTran(false);
	}
	/// <summary>
	/// Ends the transaction and then disposes and clears both the transaction and the connection
	/// and resets the flag, so a later BeginTransaction opens a fresh connection. If Commit or
	/// Rollback throws, the error is reported, false is returned and the fields stay set.
	/// </summary>
	private bool EndTran(bool isCommit)
	{
		bool Respuesta = false;

		if (transaccionIniciada && this.oTran != null && this.oConexion != null)
		{
			try
			{
				if (isCommit)
				{
					this.oTran.Commit();
				}
				else
				{
					this.oTran.Rollback();
				}

				this.oTran.Dispose();
				this.oTran = null;

				this.oConexion.Close();
				this.oConexion.Dispose();
				this.oConexion = null;
				this.transaccionIniciada = false;

				Respuesta = true;
			}
			catch (Exception xep)
			{
				this.generaResultado(1, xep.Message);
			}
		}
		else
		{
			this.generaResultado(1, "No se encontró ninguna transacción iniciada.");
			Respuesta = false;
		}

		return Respuesta;
	}
	/// <summary>
	/// Opens a new SqlConnection and transaction only when neither field is set. If a transaction
	/// is already active, it returns true without opening another, so nested callers join the open
	/// one. Any other combination returns false.
	/// </summary>
	public bool BeginTransaction()
	{
		bool Respuesta = false;

		if (this.oTran == null && this.oConexion == null)
		{
			try
			{
				DataAccess DatOp = new DataAccess();
				DatOp.DataBase = this.BaseDeDatos;
				// The connection string comes from DataAccess for the current BaseDeDatos.
				string CadenaDeConexion = DatOp.CadenaConeccion();
				this.oConexion = new System.Data.SqlClient.SqlConnection(CadenaDeConexion);
				this.oConexion.Open();

				this.oTran = this.oConexion.BeginTransaction();

				Respuesta = true;
			}
			catch (Exception xep)
			{
				this.generaResultado(1, xep.Message);
				Respuesta = false;
			}
		}

		else if (this.transaccionIniciada && this.oTran != null && this.oConexion != null)
		{
			Respuesta = true;
		}
		// The flag mirrors the outcome, so a failed open leaves transaccionIniciada false.
		this.transaccionIniciada = Respuesta;
		return Respuesta;
	}

	/// <summary>
	/// Success means the first row of the last result table has Error equal to "0". ErrorDesc is
	/// copied into MensajeDeResultado and logged. Exceptions are appended to the message and
	/// reported with code 1.
	/// </summary>
	public bool ExecConResultadoStd()
	{
		bool respuesta = false;
		try
		{
			this.GeneraSet();
			respuesta = this.Resultado != null &
															this.Resultado.Tables.Count > 0 &
															this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0 &
															this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";

			this.MensajeDeResultado = this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
			clsFHL_Bitacora_Base.Escribe("Error : " + this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() +
				"\r\n\tMensajeDeResultado :\r\n\t" + this.MensajeDeResultado.Replace(". ", ".\r\n\t\t") +
				"\r\n");
		}
		catch (System.Exception ex)
		{
			this.MensajeDeResultado += ex.Message;
			this.generaResultado(1, this.MensajeDeResultado + ex.Message);
		}
		return respuesta;
	}


	/// <summary>
	/// Passes the status row to generaResultado, so the return is true only when Error parses to 0.
	/// With lanzarExcepciones set, an exception thrown inside the try is caught here, and the call
	/// in the catch throws again with code 1.
	/// </summary>
	public bool ExecConResultadoStatus()
	{
		try
		{
			this.GeneraSet();
			DataRow dr = this.LastTable().Rows[0];
			return this.generaResultado(int.Parse(dr["Error"].ToString()), dr["ErrorDesc"].ToString().Trim());
		}
		catch (System.Exception ex)
		{
			return this.generaResultado(1, ex.Message);
		}
	}

	/// <summary>
	/// Replaces Resultado with a one-row table holding this code and text, so LastRow afterwards
	/// reads this status. Error 0 returns true. A negative code returns false and never throws. A
	/// positive code throws only when lanzarExcepciones is set.
	/// </summary>
	public bool generaResultado(int Error, string ErrorDesc)
	{
		this.lastErrorCode = Error;
		System.Data.DataTable dt = new System.Data.DataTable();
		dt.Columns.Add("Error", typeof(Int32));
		dt.Columns.Add("ErrorDesc", typeof(String));

		System.Data.DataRow dr = dt.NewRow();
		dr["Error"] = Error;
		dr["ErrorDesc"] = ErrorDesc;
		this.MensajeDeResultado = ErrorDesc;
		// Each ". " is turned into a line break plus tabs to lay out the log entry.
		clsFHL_Bitacora_Base.Escribe("Error : " + Error.ToString() + "\r\n\tMensajeDeResultado :\r\n\t" + this.MensajeDeResultado.Replace(". ", ".\r\n\t\t") + "\r\n");
		if (OnGeneraResultado != null)
		{
			// Subscribers receive the same formatted text written to the log, not the bare
			// ErrorDesc.
			OnGeneraResultado(this, Error, "Error : " + Error.ToString() + "\r\n\tMensajeDeResultado :\r\n\t" + this.MensajeDeResultado.Replace(". ", ".\r\n\t\t") + "\r\n");
		}
		dt.Rows.Add(dr);

		System.Data.DataSet Resultado = new System.Data.DataSet();
		Resultado.Tables.Add(dt);
		this.Resultado = Resultado;

		if (Error > 0 && this.lanzarExcepciones)
		{
			throw new Exception(ErrorDesc);
		}

		if (Error == 0) return true;
		else return false;
	}
	/// <summary>
	/// Reads the database server clock from FH_ADS. If the cast or the table lookup fails, the
	/// local DateTime.Now is returned.
	/// </summary>
	public static DateTime ServerGetDate()
	{
		clsFHL_ClaseBase o = new clsFHL_ClaseBase();
		o.BaseDeDatos = "FH_ADS";
		o.Sentencia = "SELECT GETDATE() AS [GETDATE]";
		o.GeneraSet();
		try
		{
			return (DateTime)o.Resultado.Tables[o.Resultado.Tables.Count - 1].Rows[0]["GETDATE"];
		}
		catch
		{
			return DateTime.Now;
		}
	}

	/// <summary>
	/// With no positive ID_PersonaEntidad the query compares with NULL, which under default
	/// ANSI_NULLS matches no row. LastRow then yields a detached row whose column lookup throws, so
	/// "" is returned.
	/// </summary>
	public string obtenerBaseDeDatos()
	{
		clsFHL_ClaseBase o = new clsFHL_ClaseBase();
		o.BaseDeDatos = "FH_ADS";
		o.Sentencia = "SELECT * FROM FHL_PersonaEntidad WHERE ID_PersonaEntidad = " +
		(this.ID_PersonaEntidad <= 0 ? "NULL" : this.ID_PersonaEntidad.ToString());
		o.GeneraSet();
		try
		{
			return o.LastRow()["Pem_BaseDatos"].ToString().Trim();
		}
		catch
		{
			return "";
		}
	}

	/// <summary>
	/// Builds a "Parametro = value" condition, or null for a null or blank value. Example:
	/// ("Nombre", " O'Hara ", true) gives "Nombre = 'O''Hara'". Without apostrophes the trimmed
	/// value is inserted as is.
	/// </summary>
	public static string ValidaParametro(string Parametro, string value, bool conApostrofe)
	{
		if (string.IsNullOrEmpty(value)) return null;
		else
			if (conApostrofe) return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = '" + value.Trim().Replace("'", "''") + "'" : null;
		else return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = " + value.Trim() : null;
	}
	/// <summary>
	/// Same as ValidaParametro but ends each piece with a comma for assignment lists, for example
	/// "Edad = 30,". RemoverUltimaComa strips the last comma afterwards.
	/// </summary>
	public static string validarParametro(string Parametro, string value, bool conApostrofe)
	{
		if (string.IsNullOrEmpty(value)) return null;
		else
			if (conApostrofe) return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = '" + value.Trim().Replace("'", "''") + "'," : null;
		else return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = " + value.Trim() + "," : null;
	}

	public static string validarParametro(string Parametro, string value)
	{
		return validarParametro(Parametro, value, false);
	}

	/// <summary>
	/// TrimEnd removes every trailing comma, not only one; null or empty input gives string.Empty.
	/// </summary>
	public static string RemoverUltimaComa(string query)
	{
		if (!string.IsNullOrEmpty(query)) return query.TrimEnd(',');
		else return string.Empty;
	}

	#region Asignación de valores
	/// <summary>
	/// Uses the first row of the last result table. Any exception, such as no Resultado or no rows,
	/// returns false.
	/// </summary>
	public bool asignaValores()
	{
		try
		{
			return asignaValores(this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]);
		}
		catch (Exception)
		{
			return false;
		}
	}
	/// <summary>
	/// Each column name is matched case-sensitively to a public instance property. Double and Int32
	/// values are parsed from text and skipped when empty, which includes DBNull. Other types are
	/// assigned directly. Missing properties and type mismatches throw inside the try and are
	/// swallowed, so the method always returns true.
	/// </summary>
	public bool asignaValores(DataRow dr)
	{
		foreach (DataColumn dc in dr.Table.Columns)
		{
			string Prop = dc.ColumnName;
			System.Reflection.PropertyInfo info = this.GetType().GetProperty(Prop, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
			try
			{
				switch (info.PropertyType.FullName)
				{
					case "System.Double": if (dr[Prop] != null && dr[Prop].ToString().Length > 0) info.SetValue(this, double.Parse(dr[Prop].ToString()), null); break;
					case "System.Int32": if (dr[Prop] != null && dr[Prop].ToString().Length > 0) info.SetValue(this, int.Parse(dr[Prop].ToString()), null); break;
					default: info.SetValue(this, dr[Prop], null); break;
				}
			}
			catch (Exception)
			{
			}
		}
		return true;
	}
	#endregion
	/// <summary>
	///  Devuelve el control que produjo el PostBack
	/// </summary>
	/// <param name="page">
	///  Esta la página
	/// </param>
	public static Control ControlPostback(Page page)
	{
		// __EVENTTARGET names the control for script-driven postbacks. When it is empty, the
		// posted form keys are scanned for the first Button or ImageButton. Any exception yields
		// null.
		if (!page.IsPostBack) return null;

		Control control = null;

		try
		{
			string controlName = page.Request.Params["__EVENTTARGET"];
			if (!String.IsNullOrEmpty(controlName))
			{
				control = page.FindControl(controlName);
			}
			else
			{
				foreach (string key in page.Request.Form)
				{
					Control ctrl = null;
					// An ImageButton posts its click coordinates as name.x and name.y, so the
					// two-character suffix is stripped to find the control.
					if (key.EndsWith(".x") || key.EndsWith(".y"))
					{
						string button = key.Substring(0, key.Length - 2);
						ctrl = page.FindControl(button);
					}
					else
					{
						ctrl = page.FindControl(key);
					}

					if (ctrl is Button || ctrl is ImageButton)
					{
						control = ctrl;
						break;
					}
				}
			}

			return control == null ? null : control;
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Retorna el contenido de algún documento en arreglo de bytes
	/// </summary>
	/// <param name="ruta_documento">Ruta del documento que se va a leer</param>
	public static byte[] ConvertiraBytes(string ruta_documento)
	{
		// The memory stream is sized to the file length and filled by a single Read into its
		// buffer. A missing file throws from File.Open because nothing here catches it.
		byte[] arreglo = null;

		using (MemoryStream memoria = new MemoryStream())
		{
			using (FileStream fStream = File.Open(ruta_documento, FileMode.Open))
			{
				memoria.SetLength(fStream.Length);
				fStream.Read(memoria.GetBuffer(), 0, (int)fStream.Length);
				arreglo = memoria.ToArray();
				fStream.Close();
			}
		}

		return arreglo;
	}
	/// <summary>
	/// Splits the trimmed text and returns the trimmed element at index. Example: ("a; b ;c", 1,
	/// ';') gives "b". Null or empty input gives null, and an out-of-range index throws.
	/// </summary>
	public static string Obten_ValueArray(string cadena, int index, char separador)
	{
		string[] _TMP = null;

		if (!string.IsNullOrEmpty(cadena))
		{
			_TMP = cadena.Trim().Split(separador);

			return _TMP[index].Trim();
		}

		return null;
	}
	/// <summary>
	/// The empty input-mask text counts as blank. "Inicio" sets the time to 00:00 and "Termino" to
	/// 23:59, then formats as yyyyMMdd HH:mm. Blank input or any other Tipo gives "".
	/// </summary>
	public string Valida_Fecha(string Fecha, string Tipo)
	{
		if (Fecha.Trim() == "__/__/____") Fecha = "";

		if (Fecha.Trim() != "")
		{
			if (Tipo == "Inicio") return EvaluaFecha(Fecha, "00:00").ToString("yyyyMMdd HH:mm").ToString();
			if (Tipo == "Termino") return EvaluaFecha(Fecha, "23:59").ToString("yyyyMMdd HH:mm");
		}

		return "";
	}
	/// <summary>
	/// Expects day/month/year. Text that does not parse becomes DateTime.MinValue, which the
	/// DateTime ParamAdd overload turns into NULL.
	/// </summary>
	protected DateTime EvaluaFecha(string _Fecha, string _Hora)
	{
		try { return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture); }
		catch { return DateTime.MinValue; }
	}

	/// <summary>
	/// On failure it returns a new row from an empty table, so reading any column from it throws.
	/// </summary>
	public DataRow LastRow()
	{
		try
		{
			return LastTable().Rows[LastTable().Rows.Count - 1];
		}
		catch
		{
			System.Data.DataTable dt = new System.Data.DataTable();
			return dt.NewRow();
		}
	}
	/// <summary>
	/// Returns an empty table rather than null when Resultado is null or has no tables.
	/// </summary>
	public DataTable LastTable()
	{
		try
		{
			return Resultado.Tables[Resultado.Tables.Count - 1];
		}
		catch
		{
			return new System.Data.DataTable();
		}
	}

	/// <summary>
	/// Shares another instance's connection and transaction so statements from both run in one
	/// transaction. When either instance calls Commit or Rollback, only that instance clears its
	/// fields and flag; the other keeps its references and flag.
	/// </summary>
	public bool getTran(clsFHL_ClaseBase oBaseWithTran)
	{
		if (oBaseWithTran == null || !oBaseWithTran.transaccionIniciada || oBaseWithTran.oTran == null || oBaseWithTran.oConexion == null)
		{
			return false;
		}
		{
			try
			{
				this.transaccionIniciada = oBaseWithTran.transaccionIniciada;
				this.oTran = oBaseWithTran.oTran;
				this.oConexion = oBaseWithTran.oConexion;
			}
			catch
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// The property is the parameter name without "@". Its value is sent to the typed overload. If
	/// the property is missing, -1 is passed, which the int overload writes as NULL, and the miss
	/// is logged.
	/// </summary>
	protected void ParamAdd(string paramName)
	{
		string cleanParamName = paramName.Replace("@", "").Trim();
		PropertyInfo info = this.GetType().GetProperty(cleanParamName, BindingFlags.Instance | BindingFlags.Public);

		if (info is PropertyInfo)
		{
			switch (info.PropertyType.FullName)
			{
				case "System.Double":
					this.ParamAdd(paramName, double.Parse(info.GetValue(this, null).ToString()));
					break;

				case "System.Int32":
					this.ParamAdd(paramName, int.Parse(info.GetValue(this, null).ToString()));
					break;

				case "System.Single":
					this.ParamAdd(paramName, float.Parse(info.GetValue(this, null).ToString()));
					break;

				case "System.DateTime":
					this.ParamAdd(paramName, DateTime.Parse(info.GetValue(this, null).ToString()));
					break;

				case "System.String":
					this.ParamAdd(paramName, (info.GetValue(this, null) == null ? "" : info.GetValue(this, null)).ToString());
					break;

				case "System.Boolean":
					this.ParamAdd(paramName, bool.Parse(info.GetValue(this, null).ToString()));
					break;

				// Nullable<bool> is matched by its exact assembly-qualified type name. A null
				// value goes to the string overload and becomes NULL.
				case "System.Nullable`1[[System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]":
					if (info.GetValue(this, null) == null)
					{
						this.ParamAdd(paramName, (string)null);
					}
					else
					{
						this.ParamAdd(paramName, bool.Parse(info.GetValue(this, null).ToString()));
					}
					break;
				// Any other type is sent as its ToString text through the string overload.
				default:
					this.ParamAdd(paramName, info.GetValue(this, null).ToString());
					break;
			}
		}
		else
		{
			this.ParamAdd(paramName, -1);
			clsFHL_ClaseBase.Escribe("\r\nNo existe la propiedad " + cleanParamName + "\r\n");
		}
	}
	protected void ParamAdd(string paramName, float value)
	{
		this.ParamAdd(paramName, value, false);
	}
	protected void ParamAdd(string paramName, float value, bool requerido)
	{
		this.ParamAdd(paramName, value, requerido, false);
	}
	/// <summary>
	/// Positive values are written with the invariant culture, so 2.5 appears as "2.5". Zero or
	/// negative values become NULL unless permiteMenorIgualCero is true, so 0 gives NULL by
	/// default.
	/// </summary>
	protected void ParamAdd(string paramName, float value, bool requerido, bool permiteMenorIgualCero)
	{
		if (value > 0 || value <= 0 && permiteMenorIgualCero) this.ParamAddValue(paramName, value.ToString(CultureInfo.InvariantCulture));
		else this.ParamAddNullValue(paramName);
	}
	protected void ParamAdd(string paramName, double value)
	{
		this.ParamAdd(paramName, value, false);
	}
	protected void ParamAdd(string paramName, double value, bool requerido)
	{
		this.ParamAdd(paramName, value, requerido, false);
	}
	protected void ParamAdd(string paramName, double value, bool requerido, bool permiteMenorIgualCero)
	{
		if (value > 0 || value <= 0 && permiteMenorIgualCero) this.ParamAddValue(paramName, value.ToString(CultureInfo.InvariantCulture));
		else this.ParamAddNullValue(paramName);
	}
	protected void ParamAdd(string paramName, int value)
	{
		this.ParamAdd(paramName, value, false);
	}
	protected void ParamAdd(string paramName, int value, bool requerido)
	{
		this.ParamAdd(paramName, value, requerido, false);
	}
	/// <summary>
	/// Same rule as the float and double overloads: 5 gives "5", while 0 or -1 gives NULL.
	/// </summary>
	protected void ParamAdd(string paramName, int value, bool requerido, bool permiteMenorIgualCero)
	{
		if (value > 0 || value <= 0 && permiteMenorIgualCero) this.ParamAddValue(paramName, value.ToString());
		else this.ParamAddNullValue(paramName);
	}
	protected void ParamAdd(string paramName, DateTime value)
	{
		this.ParamAdd(paramName, value, false);
	}
	/// <summary>
	/// DateTime.MinValue means NULL. Other values are quoted in yyyyMMdd HH:mm:ss form.
	/// </summary>
	protected void ParamAdd(string paramName, DateTime value, bool requerido)
	{
		if (value != DateTime.MinValue) this.ParamAddValue(paramName, "'" + value.ToString(@"yyyyMMdd HH:mm:ss") + "'");
		else this.ParamAddNullValue(paramName);
	}
	protected void ParamAdd(string paramName, string value)
	{
		this.ParamAdd(paramName, value, false);
	}
	/// <summary>
	/// Null or blank text becomes NULL. Otherwise the text is trimmed, apostrophes are doubled and
	/// the result is quoted.
	/// </summary>
	protected void ParamAdd(string paramName, string value, bool requerido)
	{
		if (value != null && value.Trim().Length > 0) this.ParamAddValue(paramName, "'" + value.Trim().Replace("'", "''") + "'");
		else this.ParamAddNullValue(paramName);
	}
	protected void ParamAdd(string paramName, bool? value)
	{
		this.ParamAdd(paramName, value, false);
	}
	/// <summary>
	/// true and false become 1 and 0, and no value becomes NULL.
	/// </summary>
	protected void ParamAdd(string paramName, bool? value, bool requerido)
	{
		if (value.HasValue) this.ParamAddValue(paramName, value.Value ? "1" : "0");
		else this.ParamAddNullValue(paramName);
	}
	private void ParamAddNullValue(string paramName)
	{
		this.ParamAddValue(paramName, "NULL");
	}
	private void ParamAddValue(string paramName, string p)
	{
		if (this.Sentencia.Contains(" @") || this.Sentencia.Contains(",@") || this.Sentencia.Contains("\r\n@"))
			this.Sentencia += "\r\n," + paramName + " = " + p;
		else this.Sentencia += "\r\n" + paramName + " = " + p;
	}
}
