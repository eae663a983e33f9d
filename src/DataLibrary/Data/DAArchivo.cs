/*
 * Reads and writes a four-level storage hierarchy (almacén, anaquel, caja, sobre) and the links
 * between sobres and documents. Each operation takes a named command from CommandsHelper, fills
 * its P_ parameters and runs it. Every level follows the same pattern: a by-id read that builds a
 * new entity or refills an existing one, a filtered paged list, a save that re-reads the stored
 * row, and a cancel. With incluirDetalles, a single read also loads the next level's active
 * children on the same connection, through list methods that load no further children. Saves
 * commit through a TransactionWrapper after that re-read, while cancels and document links go
 * through TryCommit.
 */
using System.Data.Common;
using Zeion.Data;
using Zeion.Data.Commands;
using Zeion.Data.Wrappers;
using Evlatia.DataLibrary.Configuration;
using Evlatia.Entities;

namespace Evlatia.DataLibrary.Data
{
	/// <summary>
	/// Objeto de almacenamiento de datos.
	/// </summary>
	public class DAArchivo
	{
		/// <summary>
		/// Returns a new almacén built from the row for id, or null when the command yields no row.
		/// With incluirDetalles it also attaches that almacén's anaqueles.
		/// </summary>
		public static DranoToAlmacen Obtener(uint id, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAlmacenes.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				DranoToAlmacen registro = null;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					// Only the first row is used, and any further rows are ignored.
					if (reader.Read()) {
						registro = new DranoToAlmacen(reader);
					}
				}
				// The child query runs only after the reader's using block has closed it, and it
				// reuses wrapper.Connection so both reads share one connection.
				if (registro != null && incluirDetalles) {
					// Children are fetched with fixed arguments: nombre "0", Status.Activo, page 0
					// and 0 records, passed unchanged to ObtenerAnaqueles.
					registro.Anaqueles = ObtenerAnaqueles(id, "0", Status.Activo, 0, 0, wrapper.Connection);
				}
				return registro;
			}
		}

		/// <summary>
		/// Refills the caller's object instead of creating one and returns whether a row was found.
		/// When none is, registro is left untouched and no children are loaded.
		/// </summary>
		public static bool Obtener(DranoToAlmacen registro, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			// The id is captured before Extract overwrites the object, so the child lookup uses
			// the id that was requested.
			uint id = registro.Id;
			Command command = CommandsHelper.GetCommand("DranoToAlmacenes.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				bool encontrado = false;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro.Extract(reader);
						encontrado = true;
					}
				}
				if (encontrado && incluirDetalles) {
					registro.Anaqueles = ObtenerAnaqueles(id, "0", Status.Activo, 0, 0, wrapper.Connection);
				}
				return encontrado;
			}
		}

		public static DranoToAlmacenes Obtener(string nombre, Status status = Status.Todos, uint pagina = 0, uint registros = 0, DbConnection conexion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAlmacenes.Obtener");
			command["P_Nombre"] = nombre;
			// The status enum travels as the string StatusHelper produces, not as its numeric
			// value.
			command["P_CveStatus"] = StatusHelper.ToString(status);
			command["P_Pagina"] = pagina;
			command["P_Registros"] = registros;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					// The collection is built inside both using blocks, so it consumes the reader
					// before the reader and connection are disposed.
					return new DranoToAlmacenes(reader);
				}
			}
		}

		/// <summary>
		/// Sends the entity's fields to the save command, reads the resulting id back and re-reads
		/// the stored row into registro within the same wrapper. It returns true only when that
		/// re-read finds the row.
		/// </summary>
		public static bool Guardar(DranoToAlmacen registro, DbConnection conexion = null, DbTransaction transaccion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAlmacenes.Guardar");
			command["P_Id"] = registro.Id;
			command["P_Nombre"] = registro.Nombre;
			command["P_MaxAnaqueles"] = registro.MaxAnaqueles;
			command["P_CveStatus"] = StatusHelper.ToString(registro.Status);
			command["P_Usuario"] = registro.ModificadoPor;
			bool encontrado = false;
			// The optional connection and transaction are both handed to the wrapper, so a caller
			// can make this save part of its own unit of work.
			using (TransactionWrapper wrapper = new TransactionWrapper(Globales.ConnectionString, conexion, transaccion)) {
				// The id comes back through the P_Id parameter, the same one that carried
				// registro.Id in.
				uint nuevo = command.GetUInt(wrapper, "P_Id");
				// For example, if P_Id returns 15, registro.Id becomes 15 and the row is re-read
				// by that id. If it returns 0, nothing is re-read and false is returned.
				if (nuevo != 0) {
					registro.Id = nuevo;
					// The re-read replaces registro's fields with the stored values and, with
					// incluirDetalles, reloads its anaqueles.
					encontrado = Obtener(registro, wrapper.Connection, incluirDetalles);
				}
				// Commit runs whether or not an id came back, so a zero result still commits.
				wrapper.Commit();
			}
			return encontrado;
		}

		/// <summary>
		/// Cancels the almacén by id for the given user. The result is whatever TryCommit reports,
		/// and no entity is reloaded.
		/// </summary>
		public static bool Cancelar(uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAlmacenes.Cancelar");
			command["P_Id"] = id;
			command["P_Usuario"] = idUsuario;
			return command.TryCommit(Globales.ConnectionString, conexion, transaccion);
		}

		/// <summary>
		/// Same flow as the almacén read, one level down: the anaquel comes from its own command,
		/// and its detail is the list of active cajas.
		/// </summary>
		public static DranoToAnaquel ObtenerAnaquel(uint id, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAnaqueles.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				DranoToAnaquel registro = null;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro = new DranoToAnaquel(reader);
					}
				}
				if (registro != null && incluirDetalles) {
					// Cajas are keyed by this anaquel's id, using the same fixed filter arguments
					// as the almacén detail load.
					registro.Cajas = ObtenerCajas(id, "0", Status.Activo, 0, 0, wrapper.Connection);
				}
				return registro;
			}
		}

		/// <summary>
		/// In-place variant: fills registro and returns false without touching it when no row
		/// matches.
		/// </summary>
		public static bool ObtenerAnaquel(DranoToAnaquel registro, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			uint id = registro.Id;
			Command command = CommandsHelper.GetCommand("DranoToAnaqueles.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				bool encontrado = false;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro.Extract(reader);
						encontrado = true;
					}
				}
				if (encontrado && incluirDetalles) {
					registro.Cajas = ObtenerCajas(id, "0", Status.Activo, 0, 0, wrapper.Connection);
				}
				return encontrado;
			}
		}

		/// <summary>
		/// idAlmacen limits the list to one almacén's anaqueles, and the remaining filters behave
		/// as in the almacén list.
		/// </summary>
		public static DranoToAnaqueles ObtenerAnaqueles(uint idAlmacen, string nombre, Status status = Status.Todos, uint pagina = 0, uint registros = 0, DbConnection conexion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAnaqueles.Obtener");
			command["P_IdAlmacen"] = idAlmacen;
			command["P_Nombre"] = nombre;
			command["P_CveStatus"] = StatusHelper.ToString(status);
			command["P_Pagina"] = pagina;
			command["P_Registros"] = registros;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					return new DranoToAnaqueles(reader);
				}
			}
		}

		/// <summary>
		/// Saves an anaquel, including its parent IdAlmacen and MaxCajas. The id read-back, re-read
		/// and unconditional commit follow the almacén save.
		/// </summary>
		public static bool Guardar(DranoToAnaquel registro, DbConnection conexion = null, DbTransaction transaccion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAnaqueles.Guardar");
			command["P_Id"] = registro.Id;
			command["P_IdAlmacen"] = registro.IdAlmacen;
			command["P_Nombre"] = registro.Nombre;
			command["P_MaxCajas"] = registro.MaxCajas;
			command["P_CveStatus"] = StatusHelper.ToString(registro.Status);
			command["P_Usuario"] = registro.ModificadoPor;
			bool encontrado = false;
			using (TransactionWrapper wrapper = new TransactionWrapper(Globales.ConnectionString, conexion, transaccion)) {
				uint nuevo = command.GetUInt(wrapper, "P_Id");
				if (nuevo != 0) {
					registro.Id = nuevo;
					// The re-read goes through ObtenerAnaquel, so with incluirDetalles the saved
					// anaquel comes back with its cajas.
					encontrado = ObtenerAnaquel(registro, wrapper.Connection, incluirDetalles);
				}
				wrapper.Commit();
			}
			return encontrado;
		}

		/// <summary>
		/// Cancels one anaquel by id for the given user through TryCommit.
		/// </summary>
		public static bool CancelarAnaquel(uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToAnaqueles.Cancelar");
			command["P_Id"] = id;
			command["P_Usuario"] = idUsuario;
			return command.TryCommit(Globales.ConnectionString, conexion, transaccion);
		}

		/// <summary>
		/// Reads a caja by id and, with incluirDetalles, attaches its active sobres.
		/// </summary>
		public static DranoToCaja ObtenerCaja(uint id, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToCajas.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				DranoToCaja registro = null;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro = new DranoToCaja(reader);
					}
				}
				if (registro != null && incluirDetalles) {
					registro.Sobres = ObtenerSobres(id, "0", Status.Activo, 0, 0, wrapper.Connection);
				}
				return registro;
			}
		}

		/// <summary>
		/// Refills an existing caja and returns whether the row was found.
		/// </summary>
		public static bool ObtenerCaja(DranoToCaja registro, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			uint id = registro.Id;
			Command command = CommandsHelper.GetCommand("DranoToCajas.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				bool encontrado = false;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro.Extract(reader);
						encontrado = true;
					}
				}
				if (encontrado && incluirDetalles) {
					registro.Sobres = ObtenerSobres(id, "0", Status.Activo, 0, 0, wrapper.Connection);
				}
				return encontrado;
			}
		}

		/// <summary>
		/// Lists the cajas under one anaquel, filtered by name and status with paging values passed
		/// through.
		/// </summary>
		public static DranoToCajas ObtenerCajas(uint idAnaquel, string nombre, Status status = Status.Todos, uint pagina = 0, uint registros = 0, DbConnection conexion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToCajas.Obtener");
			command["P_IdAnaquel"] = idAnaquel;
			command["P_Nombre"] = nombre;
			command["P_CveStatus"] = StatusHelper.ToString(status);
			command["P_Pagina"] = pagina;
			command["P_Registros"] = registros;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					return new DranoToCajas(reader);
				}
			}
		}

		/// <summary>
		/// Saves a caja with its parent IdAnaquel and MaxSobres, then re-reads it through
		/// ObtenerCaja.
		/// </summary>
		public static bool Guardar(DranoToCaja registro, DbConnection conexion = null, DbTransaction transaccion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToCajas.Guardar");
			command["P_Id"] = registro.Id;
			command["P_IdAnaquel"] = registro.IdAnaquel;
			command["P_Nombre"] = registro.Nombre;
			command["P_MaxSobres"] = registro.MaxSobres;
			command["P_CveStatus"] = StatusHelper.ToString(registro.Status);
			command["P_Usuario"] = registro.ModificadoPor;
			bool encontrado = false;
			using (TransactionWrapper wrapper = new TransactionWrapper(Globales.ConnectionString, conexion, transaccion)) {
				uint nuevo = command.GetUInt(wrapper, "P_Id");
				if (nuevo != 0) {
					registro.Id = nuevo;
					encontrado = ObtenerCaja(registro, wrapper.Connection, incluirDetalles);
				}
				wrapper.Commit();
			}
			return encontrado;
		}

		/// <summary>
		/// Cancels one caja by id for the given user.
		/// </summary>
		public static bool CancelarCaja(uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToCajas.Cancelar");
			command["P_Id"] = id;
			command["P_Usuario"] = idUsuario;
			return command.TryCommit(Globales.ConnectionString, conexion, transaccion);
		}

		/// <summary>
		/// Reads a sobre by id. Its detail is the document list from DADranoTo.ObtenerPorSobre,
		/// which takes no status or paging filter.
		/// </summary>
		public static DranoToSobre ObtenerSobre(uint id, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				DranoToSobre registro = null;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro = new DranoToSobre(reader);
					}
				}
				if (registro != null && incluirDetalles) {
					registro.Documentos = DADranoTo.ObtenerPorSobre(id, wrapper.Connection);
				}
				return registro;
			}
		}

		/// <summary>
		/// Finds a sobre by name within one caja instead of by id. The first matching row wins.
		/// </summary>
		public static DranoToSobre ObtenerSobre(uint idCaja, string nombre, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.ObtenerPorNombre");
			command["P_IdCaja"] = idCaja;
			command["P_Nombre"] = nombre;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				DranoToSobre registro = null;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro = new DranoToSobre(reader);
					}
				}
				if (registro != null && incluirDetalles) {
					// No id was passed in, so the document lookup uses the id of the row just
					// read.
					registro.Documentos = DADranoTo.ObtenerPorSobre(registro.Id, wrapper.Connection);
				}
				return registro;
			}
		}

		/// <summary>
		/// Refills an existing sobre from its id and reloads its documents when requested.
		/// </summary>
		public static bool ObtenerSobre(DranoToSobre registro, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			uint id = registro.Id;
			Command command = CommandsHelper.GetCommand("DranoToSobres.ObtenerPorId");
			command["P_Id"] = id;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				bool encontrado = false;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro.Extract(reader);
						encontrado = true;
					}
				}
				if (encontrado && incluirDetalles) {
					registro.Documentos = DADranoTo.ObtenerPorSobre(id, wrapper.Connection);
				}
				return encontrado;
			}
		}

		/// <summary>
		/// Finds the sobre that holds a given document, or returns null when none does.
		/// </summary>
		public static DranoToSobre ObtenerSobrePorDocumento(uint idDocumento, DbConnection conexion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.ObtenerPorDocumento");
			// The document id is sent under the parameter name P_IdCredito, the same name used
			// when linking and unlinking documents.
			command["P_IdCredito"] = idDocumento;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				DranoToSobre registro = null;
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					if (reader.Read()) {
						registro = new DranoToSobre(reader);
					}
				}
				if (registro != null && incluirDetalles) {
					// Documents are loaded for the sobre found, so the result lists every document
					// in it, not just the one searched for.
					registro.Documentos = DADranoTo.ObtenerPorSobre(registro.Id, wrapper.Connection);
				}
				return registro;
			}
		}

		/// <summary>
		/// Lists the sobres in one caja, with the same name, status and paging filters as the other
		/// list methods.
		/// </summary>
		public static DranoToSobres ObtenerSobres(uint idCaja, string nombre, Status status = Status.Todos, uint pagina = 0, uint registros = 0, DbConnection conexion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.Obtener");
			command["P_IdCaja"] = idCaja;
			command["P_Nombre"] = nombre;
			command["P_CveStatus"] = StatusHelper.ToString(status);
			command["P_Pagina"] = pagina;
			command["P_Registros"] = registros;
			using (ConnectionWrapper wrapper = new ConnectionWrapper(Globales.ConnectionString, conexion)) {
				using (DbDataReader reader = SqlHelper.ExecuteReader(wrapper, command)) {
					return new DranoToSobres(reader);
				}
			}
		}

		/// <summary>
		/// Saves a sobre and re-reads it through ObtenerSobre. The entity's MaxDocumentos is sent
		/// as P_MaxDoctos.
		/// </summary>
		public static bool Guardar(DranoToSobre registro, DbConnection conexion = null, DbTransaction transaccion = null, bool incluirDetalles = true) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.Guardar");
			command["P_Id"] = registro.Id;
			command["P_IdCaja"] = registro.IdCaja;
			command["P_Nombre"] = registro.Nombre;
			command["P_MaxDoctos"] = registro.MaxDocumentos;
			command["P_CveStatus"] = StatusHelper.ToString(registro.Status);
			command["P_Usuario"] = registro.ModificadoPor;
			bool encontrado = false;
			using (TransactionWrapper wrapper = new TransactionWrapper(Globales.ConnectionString, conexion, transaccion)) {
				uint nuevo = command.GetUInt(wrapper, "P_Id");
				if (nuevo != 0) {
					registro.Id = nuevo;
					encontrado = ObtenerSobre(registro, wrapper.Connection, incluirDetalles);
				}
				wrapper.Commit();
			}
			return encontrado;
		}

		/// <summary>
		/// Cancels one sobre by id for the given user.
		/// </summary>
		public static bool CancelarSobre(uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.Cancelar");
			command["P_Id"] = id;
			command["P_Usuario"] = idUsuario;
			return command.TryCommit(Globales.ConnectionString, conexion, transaccion);
		}

		/// <summary>
		/// Adds a document to a sobre through TryCommit and returns its result. No sobre is
		/// reloaded, so a caller holding one must re-read it to see the change.
		/// </summary>
		public static bool AgregarDocumento(uint idSobre, uint idDocumento, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.AgregarDocumento");
			command["P_IdSobre"] = idSobre;
			command["P_IdCredito"] = idDocumento;
			command["P_Usuario"] = idUsuario;
			return command.TryCommit(Globales.ConnectionString, conexion, transaccion);
		}

		/// <summary>
		/// Removes a document from a sobre, with the same parameters and return behaviour as
		/// AgregarDocumento.
		/// </summary>
		public static bool EliminarDocumento(uint idSobre, uint idDocumento, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null) 
		{
			Command command = CommandsHelper.GetCommand("DranoToSobres.EliminarDocumento");
			command["P_IdSobre"] = idSobre;
			command["P_IdCredito"] = idDocumento;
			command["P_Usuario"] = idUsuario;
			return command.TryCommit(Globales.ConnectionString, conexion, transaccion);
		}
	}
}
