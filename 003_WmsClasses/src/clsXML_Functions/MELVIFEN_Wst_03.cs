/*
 * Defines the Wst_03 response document that clsMELVIFEN_XML.GeneraWst03 fills and
 * MELVIFEN_Wst_03_Resp_ToString serializes with XmlSerializer. The document is a root holding one
 * header and a list of detail entries. None of the classes carries serialization attributes, so
 * element names come from the class and property names. The list property is written as a
 * Wst_03_Detail element with one MELVIFEN_Wst_03Wst_03_Detail element per item, and the
 * serializing method later strips those item tags out.
 */
namespace clsXML_Functions {
		
		using System.Xml.Serialization;
		
		
		public class MELVIFEN_Wst_03 {
			
			private MELVIFEN_Wst_03MELVIFEN_Wst_03_Header melviFen_Wst_03_HeaderField;
			
			private System.Collections.Generic.List<MELVIFEN_Wst_03Wst_03_Detail> wst_03_DetailField;
			
			/// <summary>
			/// Both members start out non-null, so a new instance serializes with an empty header
			/// and no detail rows even if nothing else is assigned.
			/// </summary>
			public MELVIFEN_Wst_03() {
				this.wst_03_DetailField = new System.Collections.Generic.List<MELVIFEN_Wst_03Wst_03_Detail>();
				this.melviFen_Wst_03_HeaderField = new MELVIFEN_Wst_03MELVIFEN_Wst_03_Header();
			}
			
			public MELVIFEN_Wst_03MELVIFEN_Wst_03_Header MELVIFEN_Wst_03_Header {
				get {
					return this.melviFen_Wst_03_HeaderField;
				}
				set {
					this.melviFen_Wst_03_HeaderField = value;
				}
			}
			
			public System.Collections.Generic.List<MELVIFEN_Wst_03Wst_03_Detail> Wst_03_Detail {
				get {
					return this.wst_03_DetailField;
				}
				set {
					this.wst_03_DetailField = value;
				}
			}
		}
		
		public class MELVIFEN_Wst_03MELVIFEN_Wst_03_Header {
			
			private string uUIDField;
			
			/// <summary>
			/// GeneraWst03 sets this to 340 when lastErrorCode is 0 and to 341 otherwise.
			/// </summary>
			private short iD_EstatusField;
			
			private string melviFen_Wst_TransactionField;
			
			/// <summary>
			/// RecepcionFecha receives the server time taken when the clsMELVIFEN_XML object was
			/// built. RespuestaFecha is stamped by setRespuestaFecha after the response is
			/// assembled.
			/// </summary>
			private System.DateTime recepcionFechaField;
			
			private System.DateTime respuestaFechaField;
			
			public string UUID {
				get {
					return this.uUIDField;
				}
				set {
					this.uUIDField = value;
				}
			}
			
			public short ID_Estatus {
				get {
					return this.iD_EstatusField;
				}
				set {
					this.iD_EstatusField = value;
				}
			}
			
			public string MELVIFEN_Wst_Transaction {
				get {
					return this.melviFen_Wst_TransactionField;
				}
				set {
					this.melviFen_Wst_TransactionField = value;
				}
			}
			
			public System.DateTime RecepcionFecha {
				get {
					return this.recepcionFechaField;
				}
				set {
					this.recepcionFechaField = value;
				}
			}
			
			public System.DateTime RespuestaFecha {
				get {
					return this.respuestaFechaField;
				}
				set {
					this.respuestaFechaField = value;
				}
			}
		}
		
		public class MELVIFEN_Wst_03Wst_03_Detail {
			
			private string referenciaField;
			
			private string mensajeField;
			
			/// <summary>
			/// GeneraWst03 sets Referencia to an empty string and puts the escaped result message
			/// in Mensaje.
			/// </summary>
			public string Referencia {
				get {
					return this.referenciaField;
				}
				set {
					this.referenciaField = value;
				}
			}
			
			public string Mensaje {
				get {
					return this.mensajeField;
				}
				set {
					this.mensajeField = value;
				}
			}
		}
}
