/*
 * Imports business-entity rows from an uploaded Excel workbook into SQL Server, one row at a time,
 * through stored procedures that all run inside one transaction. Each public method follows the
 * same order. It builds the folder, begins the transaction and checks whether the file name was
 * already processed. It then saves and opens the upload, validates its columns and executes one
 * procedure call per data row. Each row's result message is written into an extra column of the
 * open workbook, which is saved as a "log_" copy beside the upload. All three methods share state
 * inherited from the base class: Sentencia carries the SQL text, MensajeDeResultado the last
 * result, and flxlPartidas the open workbook.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Wms_Classes;
using System.Web.Configuration;
using System.Web.SessionState;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Wms_Classes
{
	/// <summary>
	/// Holds three import variants. The first and the last define their own column layouts and stop
	/// at the first failing row. The middle one keeps going through every row and then runs a final
	/// processing procedure.
	/// </summary>
	public class clsFHL_Imp_Entidad_Negocio : clsMELVIFEN_ClaseBase_Importacion
	{
		#region clsFHL_Imp_Entidad_Negocio

		public clsFHL_Imp_Entidad_Negocio()
		{
		}

		public bool importacionEntidad_Negocio(AjaxControlToolkit.AsyncFileUpload fuFile)
		{
			// Data is read from row 2 onward; row 1 is only written to, to hold file-level
			// messages.
			lineaInicial = 2;

			if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
			{
				carpetaGuardaArchivo = @"c:" + Path.DirectorySeparatorChar.ToString() + @"tmp" + Path.DirectorySeparatorChar.ToString() + BaseDeDatos.Trim() + Path.DirectorySeparatorChar.ToString() + @"EntidadNegocio" + Path.DirectorySeparatorChar.ToString();
			}

			if (creaRuta() == false)
			{
				return false;
			}

			// The empty first entry fills index 0. If the array index matches the 1-based sheet
			// column, the four mapped headers sit in columns 1 to 4.
			estructuraColumnaExcel = new colExcel[]{
														 new colExcel("",  "")
														,new colExcel("ID Entidad Negocio Grupo", "@ImpEN_ID_EntidadNegocioGrupo", tipoDeDatos.tInt)
														,new colExcel("ID Entidad Negocio Tipo", "@ImpEN_ID_EntidadNegocioTipo", tipoDeDatos.tInt)
														,new colExcel("Referencia",  "@ImpEN_Ene_Referencia")
														,new colExcel("RazonSocial",  "@ImpEN_Ene_RazonSocial")
													};
			// With five entries this is column 5, one past the last mapped column, where per-row
			// messages go.
			columnaEcribirError = estructuraColumnaExcel.Length + 0;

			fileName = Path.GetFileName(fuFile.FileName);
			rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

			// A workbook object must exist before the duplicate check, because its failure branch
			// opens the log copy through it.
			flxlPartidas = new XlsFile(true);

			if (fuFile.HasFile)
			{
				if (BeginTransaction() == false)
				{
					generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
					return false;
				}

				// Single quotes in the name are doubled for the SQL literal, and an empty name is
				// sent as NULL. A false result from this call is treated as a reason to stop
				// before any row is read.
				Sentencia = "EXEC sp_FHL_ImportacionEN_ArchivoProcesado @ImpEN_Archivo = " + (fileName != null && fileName.Trim().Length > 0 ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL");
				if (ExecConResultadoStd() == false)
				{
					// The rejected upload is kept as a log copy with the server message in row 1,
					// so the user can see why nothing was imported.
					fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
					flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
					flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
					flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

					Rollback();
					return false;
				}

				// The upload is stored under its own name only after the duplicate check has
				// passed.
				fuFile.SaveAs(rutaGuardaArchivo);

				flxlPartidas = new XlsFile(true);
				flxlPartidas.Open(rutaGuardaArchivo);

				if (validaColumnas() == false)
				{
					Rollback();
					generaResultado(1, errorDeValidacion);
					return false;
				}

				// The loop ends at the first row whose column 1 is blank, so any rows after a gap
				// are never read.
				for (int filaExcel = lineaInicial; filaExcel <= flxlPartidas.RowCount; filaExcel++)
				{
					if (flxlPartidas.GetCellValue(filaExcel, 1) == null || flxlPartidas.GetCellValue(filaExcel, 1).ToString().Trim().Length == 0)
					{
						break;
					}

					Sentencia = "EXEC sp_FHL_ImportacionEN " + generaParametros(filaExcel);

					// An empty parameter string from generaParametros leaves only the procedure
					// name, so the whole import is rolled back.
					if (Sentencia == "EXEC sp_FHL_ImportacionEN ")
					{
						Rollback();
						generaResultado(1, "No hay datos que procesar.");
						return false;
					}

					// User, file name and sheet row number are appended to every call; for row 7
					// the text ends with ", @ImpEN_LineaExcel = 7".
					Sentencia = Sentencia + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
					Sentencia = Sentencia + ", @ImpEN_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
					Sentencia = Sentencia + ", @ImpEN_LineaExcel = " + filaExcel.ToString();

					if (ExecConResultadoStd() == true)
					{
						flxlPartidas.SetCellValue(filaExcel, columnaEcribirError, MensajeDeResultado); // Escribe OK
					}
					else
					{
						flxlPartidas.SetCellValue(filaExcel, columnaEcribirError, MensajeDeResultado); // Escribe ERROR
						// The log holds messages for the rows already run plus this error, but the
						// Rollback below undoes those earlier rows as well.
						flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

						generaResultado(1, "Error al procesar la linea " + filaExcel.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
						// The failure is reported twice: once with the line and file context, then
						// with the raw server message.
						generaResultado(1, MensajeDeResultado);
						Rollback();
						return false;
					}
				}

				// On success this variant commits without saving a log copy; the row messages stay
				// only in memory.
				Commit();
				return true;
			}
			else
			{
				generaResultado(1, "No hay ningún archivo para procesar.");
				return false;
			}
		}

		public bool importacionEntidad_NegocioPRIRORIX()
		{
			// Collects failures so that every row is still attempted before the method decides to
			// roll back.
			bool respuesta = true;

			// Set before estableceParametrosDeImportacion runs. This method sets neither
			// lineaInicial nor the column layout itself, so it uses whatever values the object
			// holds at that point.
			Ico_Nombre = "EntidadNegocioConDireccionImportacion";

			if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
			{
				carpetaGuardaArchivo = @"c:" + Path.DirectorySeparatorChar.ToString() + @"tmp" + Path.DirectorySeparatorChar.ToString() + BaseDeDatos.Trim() + Path.DirectorySeparatorChar.ToString() + @"EntidadNegocio" + Path.DirectorySeparatorChar.ToString();
			}

			if (creaRuta() == false)
			{
				return false;
			}

			fileName = Path.GetFileName(fuFile.FileName);
			rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

			flxlPartidas = new XlsFile(true);

			if (fuFile.HasFile)
			{
				if (BeginTransaction() == false)
				{
					generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
					return false;
				}

				// The || short-circuits, so the duplicate check runs only once the parameters were
				// set. Either failure leaves a log copy and rolls back.
				if (estableceParametrosDeImportacion() == false || procesadoAnteriormente() == true)
				{
					fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
					flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
					flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
					flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

					Rollback();
					return false;
				}

				fuFile.SaveAs(rutaGuardaArchivo);

				flxlPartidas = new XlsFile(true);
				flxlPartidas.Open(rutaGuardaArchivo);

				if (validaColumnas() == false)
				{
					// Unlike the other variants, a column validation failure here is written into
					// row 1 of a log copy rather than reported through generaResultado.
					fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
					flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
					MensajeDeResultado = errorDeValidacion;
					flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
					flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

					Rollback();
					return false;
				}

				for (int filaExcel = lineaInicial; filaExcel <= flxlPartidas.RowCount; filaExcel++)
				{
					// Column 3, not column 1, marks the end of the data in this variant.
					if (flxlPartidas.GetCellValue(filaExcel, 3) == null || flxlPartidas.GetCellValue(filaExcel, 3).ToString().Trim().Length == 0)
					{
						break;
					}

					// Sentencia is reset for each row before generaParametros_Add builds it. A
					// false result marks the import as failed but moves on to the next row.
					Sentencia = "EXEC sp_FHL_ImportacionEN ";
					if (generaParametros_Add(filaExcel) == false)
					{
						respuesta = false;
						continue;
					}

					// A row that adds no parameters gets a note in its message column but does not
					// count as a failure.
					if (Sentencia == "EXEC sp_FHL_ImportacionEN ")
					{
						flxlPartidas.SetCellValue(filaExcel, columnaEcribirError, "No hay datos que procesar.");
						continue;
					}

					ParamAdd("@ID_PersonaUsuario");
					ParamAdd("@ImpEN_Archivo", fileName.Trim());
					ParamAdd("@ImpEN_LineaExcel", filaExcel.ToString());

					// Cleared so that a message left over from the previous row cannot appear
					// beside this one.
					MensajeDeResultado = "";
					if (ExecConResultadoStd() == true)
					{
						flxlPartidas.SetCellValue(filaExcel, columnaEcribirError, MensajeDeResultado); // Escribe OK
					}
					else
					{
						flxlPartidas.SetCellValue(filaExcel, columnaEcribirError, MensajeDeResultado); // Escribe ERROR
						flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

						generaResultado(1, "Error al procesar la linea " + filaExcel.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
						generaResultado(1, MensajeDeResultado);
						// The row stays marked in the workbook and the loop continues, so one pass
						// reports every bad row.
						respuesta = false;
					}
				}

				// Any failed row discards the whole file. Row 1 gets the last message seen before
				// the log is saved.
				if (respuesta == false)
				{
					flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
					flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

					Rollback();
					return false;
				}

				// Runs only after every row went through sp_FHL_ImportacionEN, passing the file
				// name and user for the procedure to process.
				Sentencia = "EXEC sp_FHL_ImportacionEN_Procesa ";
				ParamAdd("@ImpEN_Archivo", fileName.Trim());
				ParamAdd("@ID_PersonaUsuario", ID_PersonaUsuario);

				if (ExecConResultadoStd() == false)
				{
					// The rollback happens before the per-line messages are written, so the
					// workbook log is the only record of this attempt.
					Rollback();

					escribeErroresPorLinea("ImpEN_LineaExcel", "ImpEN_Consumo");
					flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
					flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
					return false;
				}

				// Per-line messages are written on success too, so the log shows the result of
				// processing for each row.
				escribeErroresPorLinea("ImpEN_LineaExcel", "ImpEN_Consumo");
				flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado); // Escribe OK
				flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

				Commit();
				return true;
			}
			else
			{
				generaResultado(1, "No hay ningún archivo para procesar.");
				return false;
			}
		}	// importacionEntidad_NegocioPRIRORIX

		/// <summary>
		/// Returns true when the check procedure call does not succeed, which callers read as
		/// "already processed".
		/// </summary>
		private bool procesadoAnteriormente()
		{
			Sentencia = "EXEC sp_FHL_ImportacionEN_ArchivoProcesado ";
			ParamAdd("@ImpEN_Archivo", fileName);

			return !ExecConResultadoStd();
		}	// procesadoAnteriormente

		/// <summary>
		/// Follows the same steps as importacionEntidad_Negocio, but with a 37-column layout that
		/// adds partner, status and address fields.
		/// </summary>
		public bool importacionEntidad_NegocioTELNOVIK(AjaxControlToolkit.AsyncFileUpload fuFile)
		{
			lineaInicial = 2;

			if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
			{
				carpetaGuardaArchivo = @"c:" + Path.DirectorySeparatorChar.ToString() + @"tmp" + Path.DirectorySeparatorChar.ToString() + BaseDeDatos.Trim() + Path.DirectorySeparatorChar.ToString() + @"EntidadNegocio" + Path.DirectorySeparatorChar.ToString();
			}

			if (creaRuta() == false)
			{
				return false;
			}

			estructuraColumnaExcel = new colExcel[]{
														 new colExcel("",  "")
														,new colExcel("ID_EntidadNegocioGrupo", "@ImpEN_ID_EntidadNegocioGrupo", tipoDeDatos.tInt)
														,new colExcel("ID_EntidadNegocioTipo", "@ImpEN_ID_EntidadNegocioTipo", tipoDeDatos.tInt)
														,new colExcel("Ene_Referencia",  "@ImpEN_Ene_Referencia")
														,new colExcel("Ene_RazonSocial",  "@ImpEN_Ene_RazonSocial")
														,new colExcel("ID_EntidadNegocio", "@ImpEN_ID_EntidadNegocio", tipoDeDatos.tInt)
														,new colExcel("ID_EntidadNegocioPartner", "@ImpEN_ID_EntidadNegocioPartner", tipoDeDatos.tInt)
														,new colExcel("ID_EntidadNegocioPartnerDireccion", "@ImpEN_ID_EntidadNegocioPartnerDireccion", tipoDeDatos.tInt)
														,new colExcel("ID_Estatus", "@ImpEN_ID_Estatus", tipoDeDatos.tInt)
														,new colExcel("ID_Zona", "@ImpEN_ID_Zona", tipoDeDatos.tInt)
														,new colExcel("ID_Pais", "@ImpEN_ID_Pais")
														,new colExcel("ID_Estado", "@ImpEN_ID_Estado", tipoDeDatos.tInt)
														,new colExcel("ID_DelegacionMunicipio", "@ImpEN_ID_DelegacionMunicipio", tipoDeDatos.tInt)
														,new colExcel("ID_Colonia", "@ImpEN_ID_Colonia", tipoDeDatos.tInt)
														,new colExcel("End_Confirmado", "@ImpEN_End_Confirmado", tipoDeDatos.tInt)
														,new colExcel("End_Pais", "@ImpEN_End_Pais")
														,new colExcel("End_Estado", "@ImpEN_End_Estado")
														,new colExcel("End_Ciudad", "@ImpEN_End_Ciudad")
														,new colExcel("End_Colonia", "@ImpEN_End_Colonia")
														,new colExcel("End_Calle", "@ImpEN_End_Calle")
														,new colExcel("End_Numero", "@ImpEN_End_Numero")
														,new colExcel("End_CP", "@ImpEN_End_CP")
														,new colExcel("End_Telefono", "@ImpEN_End_Telefono")
														,new colExcel("End_Telefono2", "@ImpEN_End_Telefono2")
														,new colExcel("End_Telefono3", "@ImpEN_End_Telefono3")
														,new colExcel("End_NoCelular", "@ImpEN_End_NoCelular")
														,new colExcel("End_Fax", "@ImpEN_End_Fax")
														,new colExcel("End_Contacto", "@ImpEN_End_Contacto")
														,new colExcel("End_Contacto2", "@ImpEN_End_Contacto2")
														,new colExcel("End_Contacto3", "@ImpEN_End_Contacto3")
														,new colExcel("End_ContactoTerciado", "@ImpEN_End_ContactoTerciado")
														,new colExcel("End_Email", "@ImpEN_End_Email")
														,new colExcel("End_ForaneoLocal", "@ImpEN_End_ForaneoLocal", tipoDeDatos.tInt)
														,new colExcel("End_Referencia", "@ImpEN_End_Referencia")
														,new colExcel("End_Area", "@ImpEN_End_Area")
														,new colExcel("End_ZonaCliente", "@ImpEN_End_ZonaCliente")
														,new colExcel("End_InstruccionesEntrega", "@ImpEN_End_InstruccionesEntrega")
													};
			// Thirty-eight entries, so messages go to column 38, right after the last mapped
			// column.
			columnaEcribirError = estructuraColumnaExcel.Length + 0;

			fileName = Path.GetFileName(fuFile.FileName);
			rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

			flxlPartidas = new XlsFile(true);

			if (fuFile.HasFile)
			{
				if (BeginTransaction() == false)
				{
					generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
					return false;
				}

				Sentencia = "EXEC sp_FHL_ImportacionEN_ArchivoProcesado @ImpEN_Archivo = " + (fileName != null && fileName.Trim().Length > 0 ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL");
				if (ExecConResultadoStd() == false)
				{
					fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
					flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
					flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
					flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

					Rollback();
					return false;
				}

				fuFile.SaveAs(rutaGuardaArchivo);

				flxlPartidas = new XlsFile(true);
				flxlPartidas.Open(rutaGuardaArchivo);

				if (validaColumnas() == false)
				{
					Rollback();
					generaResultado(1, errorDeValidacion);
					return false;
				}

				for (int filaExcel = lineaInicial; filaExcel <= flxlPartidas.RowCount; filaExcel++)
				{
					// As in the first variant, a blank column 1 ends the data.
					if (flxlPartidas.GetCellValue(filaExcel, 1) == null || flxlPartidas.GetCellValue(filaExcel, 1).ToString().Trim().Length == 0)
					{
						break;
					}

					Sentencia = "EXEC sp_FHL_ImportacionEN " + generaParametros(filaExcel);

					if (Sentencia == "EXEC sp_FHL_ImportacionEN ")
					{
						Rollback();
						generaResultado(1, "No hay datos que procesar.");
						return false;
					}

					Sentencia = Sentencia + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
					Sentencia = Sentencia + ", @ImpEN_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
					Sentencia = Sentencia + ", @ImpEN_LineaExcel = " + filaExcel.ToString();

					if (ExecConResultadoStd() == true)
					{
						flxlPartidas.SetCellValue(filaExcel, columnaEcribirError, MensajeDeResultado); // Escribe OK
					}
					else
					{
						flxlPartidas.SetCellValue(filaExcel, columnaEcribirError, MensajeDeResultado); // Escribe ERROR
						flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

						generaResultado(1, "Error al procesar la linea " + filaExcel.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
						generaResultado(1, MensajeDeResultado);
						Rollback();
						return false;
					}
				}
				// On success this variant also stamps row 1 with the last row's message and saves
				// the log before committing.
				flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
				flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

				Commit();
				return true;
			}
			else
			{
				generaResultado(1, "No hay ningún archivo para procesar.");
				return false;
			}
		}

		#endregion	// clsFHL_Imp_Entidad_Negocio
	}
}
