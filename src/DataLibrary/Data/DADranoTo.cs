using Evlatia.DataLibrary.Configuration;
using Evlatia.Entities;
using System;
using System.Data.Common;
using Zeion;
using Zeion.Data;
using Zeion.Data.Commands;
using Zeion.Data.Wrappers;

namespace Evlatia.DataLibrary.Data
{
    /// <summary>
    /// Static data access for DranoTo credits and their contrarecibos. Each method looks up a named
    /// command, sets its "P_" parameters and runs it against Globales.ConnectionString, or against
    /// conexion when the caller passes one so that several calls can share a connection. Write
    /// methods also accept an external transaction.
    /// </summary>
    public class DADranoTo
    {
        #region Consultas
        /// <summary>
        /// Obtiene los datos de una venta privada por ID.
        /// </summary>
        /// <param name="id">Identificador de la venta.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Instancia de la venta privada obtenida.</returns>
        public static DranoToVenta Obtener(uint id, DbConnection conexion = null)
        {
            // The "as" cast yields null instead of throwing when no row comes back or the result
            // is of another type, so callers must check for null.
            var _command = CommandsHelper.GetCommand("DranoTo.ObtenerPorId");
            _command["P_Id"] = id;
            return _command.GetEntity(Globales.ConnectionString, typeof(DranoToVenta), conexion) as DranoToVenta;
        }
        /// <summary>
        /// Obtiene los datos de un cliente por el ID del prospecto.
        /// </summary>
        /// <param name="id">Identificador del prospecto.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Instancia del cliente obtenido.</returns>
        public static CesionCliente Obteneridprospecto(uint id, DbConnection conexion = null)
        {
            // The prospect id is sent under the generic "P_Id" name. The parameter name must match
            // what the command declares, whatever the id means.
            var _command = CommandsHelper.GetCommand("DranoToClientes.ObtenerPorIdprospecto");
            _command["P_Id"] = id;
            return _command.GetEntity(Globales.ConnectionString, typeof(CesionCliente), conexion) as CesionCliente;
        }
        /// <summary>
        /// Obtiene el histórico de un cliente por el ID del prospecto.
        /// </summary>
        /// <param name="id">Identificador del prospecto.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Instancia del histórico obtenido.</returns>
        public static DranoTohistoriacredierp Obteneridprospectohistorico(uint id, DbConnection conexion = null)
        {
            // This takes the same key as Obteneridprospecto but runs a separate command that maps
            // to the historic entity type.
            var _command = CommandsHelper.GetCommand("DranoToClientes.ObtenerPorIdprospectohistorico");
            _command["P_Id"] = id;
            return _command.GetEntity(Globales.ConnectionString, typeof(DranoTohistoriacredierp), conexion) as DranoTohistoriacredierp;
        }
        /// <summary>
        /// Obtiene los datos de un crédito por su ID.
        /// </summary>
        /// <param name="id">Identificador de la venta.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Instancia de la venta obtenida.</returns>
        public static DranoToVentaContrarecibo ObtenerParaContrarecibo(uint id, DbConnection conexion = null)
        {
            // This uses the same "DranoTo.ObtenerPorId" command as Obtener(uint) but maps the row
            // into DranoToVentaContrarecibo. The command's columns must therefore satisfy both
            // entity types.
            var _command = CommandsHelper.GetCommand("DranoTo.ObtenerPorId");
            _command["P_Id"] = id;
            return _command.GetEntity(Globales.ConnectionString, typeof(DranoToVentaContrarecibo), conexion) as DranoToVentaContrarecibo;
        }
        /// <summary>
        /// Obtiene los datos de una venta privada.
        /// </summary>
        /// <param name="registro">Registro donde almacenar la información. El ID deberá estar definido.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <returns>Indica si la operación fue exitosa.</returns>
        public static bool Obtener(DranoToVenta registro, DbConnection conexion = null)
        {
            // This fills the caller's instance instead of creating one. registro must not be null,
            // and its Id must already be set, since it is the only key sent.
            var _command = CommandsHelper.GetCommand("DranoTo.ObtenerPorId");
            _command["P_Id"] = registro.Id;
            return _command.Execute(Globales.ConnectionString, registro, conexion);
        }
        /// <summary>
        /// Obtiene datos de un crédito por la venta correspondiente.
        /// </summary>
        /// <param name="idVenta">Identificador de la venta.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Instancia del crédito obtenido.</returns>
        public static DranoToVenta ObtenerPorVenta(uint idVenta, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoTo.ObtenerPorVenta");
            _command["P_IdVenta"] = idVenta;
            return _command.GetEntity(Globales.ConnectionString, typeof(DranoToVenta), conexion) as DranoToVenta;
        }
        /// <summary>
        /// Obtiene datos de un crédito por su número de factura.
        /// </summary>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Instancia del crédito obtenido.</returns>
        public static DranoToVenta ObtenerPorFactura(string serie, uint folio, DbConnection conexion = null)
        {
            // Serie and folio together identify the invoice. VerificarComprobanteCancelado takes
            // the same pair.
            var _command = CommandsHelper.GetCommand("DranoTo.ObtenerPorFactura");
            _command["P_Serie"] = serie;
            _command["P_Folio"] = folio;
            return _command.GetEntity(Globales.ConnectionString, typeof(DranoToVenta), conexion) as DranoToVenta;
        }
        /// <summary>
        /// Obtiene una lista de ventas privadas, filtrando mediante distintos parámetros.
        /// </summary>
        /// <param name="idSucursal">ID de sucursal.</param>
        /// <param name="idPolitica">ID de politica.</param>
        /// <param name="archivado">Indica si se debe incluir ventas archivadas.</param>
        /// <param name="status">Status de ventas.</param>
        /// <param name="pagina">Página.</param>
        /// <param name="registros">Número de registros por página. Si se prescinde de este parámetro o su valor es 0, se devuelven todos los registros.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <returns>Lista de ventas encontradas.</returns>
        public static DranoToVentas Obtener(uint idSucursal, uint idPolitica, StatusDranoTo status, Logical archivado = Logical.Undefined,
            uint pagina = 0, uint registros = 0, DbConnection conexion = null)
        {
            // pagina and registros default to 0. Per the parameter docs, registros = 0 returns
            // every matching row, which can be a large result for a broad filter.
            var _command = CommandsHelper.GetCommand("DranoTo.Obtener");
            _command["P_IdSucursal"] = idSucursal;
            _command["P_IdPolitica"] = idPolitica;            
            // Logical.Undefined is also converted and sent. How it filters is decided by the
            // command.
            _command["P_CveArchivado"] = LogicalHelper.ToString(archivado);
            // The status is converted with ToMixedString here, unlike CambiarStatus, which uses
            // ToString for the same enum.
            _command["P_CveStatus"] = StatusDranoToHelper.ToMixedString(status);
            _command["P_Pagina"] = pagina;
            _command["P_Registros"] = registros;
            // The collection is built inside both using blocks. The DranoToVentas constructor must
            // read everything it needs from the reader before it returns, because the reader and
            // the wrapper are disposed as soon as the return leaves these blocks.
            using (ConnectionWrapper _connection = new ConnectionWrapper(Globales.ConnectionString, conexion))
            {
                using (DbDataReader _reader = Zeion.Data.SqlHelper.ExecuteReader(_connection, _command))
                    return new DranoToVentas(_reader);
            }
        }
        /// <summary>
        /// Obtiene una lista de créditos dependiendo del Contrarecibo ingresado.
        /// </summary>
        /// <param name="idContrarecibo">Identificador del contrarecibo.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <returns>Lista de créditos.</returns>
        public static DranoToVentaContrarecibos ObtenerPorContrarecibo(uint idContrarecibo, DbConnection conexion = null)
        {
            // This follows the same reader pattern as the list Obtener: DranoToVentaContrarecibos
            // must consume the reader before the blocks dispose it.
            var _command = CommandsHelper.GetCommand("DranoTo.ObtenerPorContrarecibo");
            _command["P_IdContrarecibo"] = idContrarecibo;
            using (ConnectionWrapper _connection = new ConnectionWrapper(Globales.ConnectionString, conexion))
            {
                using (DbDataReader _reader = Zeion.Data.SqlHelper.ExecuteReader(_connection, _command))
                    return new DranoToVentaContrarecibos(_reader);
            }
        }

        /// <summary>
        /// Obtiene una lista de créditos dependiendo del sobre.
        /// </summary>
        /// <param name="idSobre">Identificador del sobre.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <returns>Lista de créditos.</returns>
        public static DranoToVentas ObtenerPorSobre(uint idSobre, DbConnection conexion = null)
        {
            // This reads through the envelope command "DranoToSobres.ObtenerDocumentos" but maps
            // the rows into DranoToVentas, so its columns must match the credit list.
            var _command = CommandsHelper.GetCommand("DranoToSobres.ObtenerDocumentos");
            _command["P_IdSobre"] = idSobre;
            using (ConnectionWrapper _connection = new ConnectionWrapper(Globales.ConnectionString, conexion))
            {
                using (DbDataReader _reader = Zeion.Data.SqlHelper.ExecuteReader(_connection, _command))
                    return new DranoToVentas(_reader);
            }
        }
        #endregion Consultas

        #region Transacciones
        #region Contrarecibo
        /// <summary>
        /// Modifica el satatus de un crédito.
        /// </summary>
        /// <param name="idVenta">Identificador de la venta.</param>
        /// <param name="status">Nuevo status de la venta.</param>
        /// <param name="observaciones">Observaciones del cambio de status.</param>
        /// <param name="idUsuario">Identificador del usuario que realiza la acción.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool CambiarStatus(uint idVenta, StatusDranoTo status, string observaciones, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoTo.CambiarEstatus");
            _command["P_IdVenta"] = idVenta;
            // The status is sent through ToString, the single-value form, unlike the ToMixedString
            // used by the list filter in Obtener.
            _command["P_CveStatus"] = StatusDranoToHelper.ToString(status);
            // Blank or whitespace-only observaciones are stored as DBNull rather than as an empty
            // string. The cast to object is needed because the two branches of the conditional
            // otherwise have no common type.
            _command["P_Observaciones"] = string.IsNullOrWhiteSpace(observaciones) ? DBNull.Value : (object)observaciones;
            _command["P_Usuario"] = idUsuario;
            // The caller's connection and transaction are passed through unchanged, so the status
            // change can be part of a larger unit of work.
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        ///<summary>
        ///Obtiene el log completo del crédito.
        ///</summary>
        ///<param name="idCredito">Identificador del credito.</param>
        ///<param name="conexion">Conexion externa.</param>
        ///<returns>Log del crédito.</returns> 
        public static DranoToStatusLog ObtenerLog(uint idCredito, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoTo.ObtenerLog");
            _command["P_IdCredito"] = idCredito;
            return _command.GetCollection(Globales.ConnectionString, typeof(DranoToStatusLog), conexion) as DranoToStatusLog;
        }
        /// <summary>
        /// Obtiene los datos de un contrarecibo.
        /// </summary>
        /// <param name="id">Identificador del contrarecibo.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Contrarecibo obtenido.</returns>
        public static DranoToContrarecibo ObtenerContrarecibo(uint id, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToContrarecibo.ObtenerPorId");
            _command["P_Id"] = id;
            DranoToContrarecibo _registro = null;
            // The header and its credits are read through the same wrapper, so both queries use
            // one connection, the caller's if one was given.
            using (ConnectionWrapper _connection = new ConnectionWrapper(Globales.ConnectionString, conexion))
            {
                _registro = _command.GetEntity(_connection, typeof(DranoToContrarecibo)) as DranoToContrarecibo;
                // Credits are loaded only when the header exists. For an unknown id the method
                // returns null without a second query.
                if (_registro != null)
                    _registro.Creditos = ObtenerPorContrarecibo(id, _connection.Connection);
            }
            return _registro;
        }
        /// <summary>
        /// Obtiene un contrarecibo por la venta correspondiente.
        /// </summary>
        /// <param name="idVenta">Identificador de la venta.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Contrarecibo.</returns>
        public static DranoToContrarecibo ObtenerContrareciboPorVenta(uint idVenta, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToContrarecibo.ObtenerPorVenta");
            _command["P_IdVenta"] = idVenta;
            DranoToContrarecibo _registro = null;
            using (ConnectionWrapper _connection = new ConnectionWrapper(Globales.ConnectionString, conexion))
            {
                _registro = _command.GetEntity(_connection, typeof(DranoToContrarecibo)) as DranoToContrarecibo;
                // The credits are keyed by the contrarecibo's own Id, not by idVenta, which only
                // locates the header.
                if (_registro != null)
                    _registro.Creditos = ObtenerPorContrarecibo(_registro.Id, _connection.Connection);
            }
            return _registro;
        }
        /// <summary>
        /// Obtiene los contrarecibos según los filtros especificados.
        /// </summary>
        /// <param name="idPolitica">ID de política.</param>
        /// <param name="fechaInicial">Fecha inicial.</param>
        /// <param name="fechaFinal">Fecha final.</param>
        /// <param name="status">Status de los contrarecibos.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Listado de contrarecibos.</returns>
        public static DranoToContrarecibos ObtenerContrarecibos(uint idPolitica, DateTime fechaInicial, DateTime fechaFinal, StatusContrarecibo status, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToContrarecibo.Obtener");
            _command["P_IdPolitica"] = idPolitica;
            // Both dates are passed unchanged. Whether the ends of the range are inclusive is
            // decided by the command.
            _command["P_FechaInicial"] = fechaInicial;
            _command["P_FechaFinal"] = fechaFinal;
            _command["P_CveStatus"] = StatusContrareciboHelper.ToString(status);
            return _command.GetCollection(Globales.ConnectionString, typeof(DranoToContrarecibos), conexion) as DranoToContrarecibos;
        }
        /// <summary>
        /// Obtiene los contrarecibos de ventas pendientes de pago según los filtros indicados.
        /// </summary>
        /// <param name="idPolitica">ID de política.</param>
        /// <param name="fechaInicial">Fecha inicial.</param>
        /// <param name="fechaFinal">Fecha final.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Listado de contrarecibos con documentos no pagados.</returns>
        public static DranoToContrarecibos ObtenerContrarecibosPendientes(uint idPolitica, DateTime fechaInicial, DateTime fechaFinal, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToContrarecibo.ObtenerPendientes");
            _command["P_IdPolitica"] = idPolitica;
            _command["P_FechaInicial"] = fechaInicial;
            _command["P_FechaFinal"] = fechaFinal;
            return _command.GetCollection(Globales.ConnectionString, typeof(DranoToContrarecibos), conexion) as DranoToContrarecibos;
        }
        /// <summary>
        /// Obtiene los datos de un contra recibo.
        /// </summary>
        /// <param name="registro">Registro donde almacenar la información. El ID deberá estar definido.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Indica si la operación fue exitosa.</returns>
        public static bool ObtenerContrarecibo(DranoToContrarecibo registro, DbConnection conexion = null)
        {
            // The id is copied before Execute so that the credit query uses the requested id even
            // if Execute rewrites registro's fields.
            var _id = registro.Id;
            var _command = CommandsHelper.GetCommand("DranoToContrarecibo.ObtenerPorId");
            _command["P_Id"] = _id;
            bool _ok = false;
            using (ConnectionWrapper _connection = new ConnectionWrapper(Globales.ConnectionString, conexion))
            {
                _ok = _command.Execute(_connection, registro);
                // When the header is not found, Creditos is left as it was and false is returned.
                if (_ok)
                    registro.Creditos = ObtenerPorContrarecibo(_id, _connection.Connection);
            }
            return _ok;
        }
        /// <summary>
        /// Guarda los datos de un contrarecibo.
        /// </summary>
        /// <param name="registro">Registro del contrarecibo a guardar.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool GuardarContrarecibo(DranoToContrarecibo registro, DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToContrarecibo.Guardar");
            // registro.Id is sent as P_Id, and after execution the stored id is read back from the
            // same parameter.
            _command["P_Id"] = registro.Id;
            _command["P_IdPolitica"] = registro.IdPolitica;
            _command["P_Fecha"] = registro.Fecha;
            _command["P_FechaPago"] = registro.FechaPago;
            _command["P_Observaciones"] = registro.Observaciones;
            _command["P_CveStatus"] = StatusContrareciboHelper.ToString(registro.Status);
            _command["P_Usuario"] = registro.ModificadoPor;
            bool _ok = false;
            using (TransactionWrapper _transaccion = new TransactionWrapper(Globales.ConnectionString, conexion, transaccion))
            {
                // GetUInt reads P_Id back after the command has run inside the transaction. A
                // result of 0 leaves registro.Id unchanged, and the method then returns false.
                var _id = _command.GetUInt(_transaccion, "P_Id");
                if(_id != 0)
                {                    
                    registro.Id = _id;
                    // The reload runs on the transaction's connection before Commit, so it reads
                    // on the same connection that holds the pending write instead of opening
                    // another one.
                    _ok = ObtenerContrarecibo(registro, _transaccion.Connection);
                }
                // Commit runs whether or not an id came back, so with an _id of 0 the method still
                // commits and returns false.
                _transaccion.Commit();
            }
            return _ok;
        }
        /// <summary>
        /// Asigna un crédito a un contrarecibo.
        /// </summary>
        /// <param name="idCredito">Identificador del crédito.</param>
        /// <param name="idContrarecibo">Identificador del contrarecibo.</param>
        /// <param name="idUsuario">Identificador del usuario que asigna.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool AsignarContrarecibo(uint idCredito, uint idContrarecibo, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoTo.AsignarContrarecibo");
            // The credit id goes into P_Id, and P_IdContrarecibo names the target contrarecibo.
            _command["P_Id"] = idCredito;
            _command["P_IdContrarecibo"] = idContrarecibo;
            _command["P_Usuario"] = idUsuario;
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        /// <summary>
        /// Quita la asignación de un crédito a un contra recibo.
        /// </summary>
        /// <param name="idCredito">Identificador del crédito.</param>
        /// <param name="idUsuario">Identificador del usuario que realiza el proceso.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool EliminarContrarecibo(uint idCredito, uint idUsuario,DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoTo.EliminarContrarecibo");
            _command["P_Id"] = idCredito;
            _command["P_Usuario"] = idUsuario;
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        /// <summary>
        /// Indica que un documento está completamente pagado.
        /// </summary>
        /// <param name="idVenta">Identificador de la venta.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool MarcarDocumentoPagado(uint idVenta, DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToContrarecibo.MarcarDocumentoPagado");
            _command["P_IdVenta"] = idVenta;
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        #endregion Contrarecibo

        /// <summary>
        /// Verifica si un comprobante está cancelado.
        /// </summary>
        /// <param name="serie">Serie del comprobante.</param>
        /// <param name="folio">Folio del comprobante.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Indica si el comprobante está cancelado.</returns>
        public static bool VerificarComprobanteCancelado(string serie, uint folio, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("Comprobantes.Cancelado");
            _command["P_Serie"] = serie;
            _command["P_Folio"] = folio;
            return _command.GetBoolean(Globales.ConnectionString, conexion);
        }
        /// <summary>
        /// Ajusta el importe del crédito mediante la nota de crédito correspondiente.
        /// </summary>
        /// <param name="id">Identificador del crédito a ajustar.</param>
        /// <param name="importe">Importe del ajuste.</param>
        /// <param name="idUsuario">Identificador del usuario que realiza el proceso.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool AjustarImporte(uint id, decimal importe, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoTo.AjustarImporte");
            _command["P_Id"] = id;
            // importe is a signed decimal, and its sign is not checked here. The command alone
            // decides what a zero or negative adjustment does.
            _command["P_Importe"] = importe;
            _command["P_Usuario"] = idUsuario;
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        /// <summary>
        /// Obtiene el saldo por pagar de un crédito.
        /// </summary>
        /// <param name="idCredito">Identificador del crédito.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <returns>Saldo por pagar.</returns>
        public static decimal ObtenerSaldoPorPagar(uint idCredito, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToPagos.ObtenerSaldo");
            // The credit id is sent as P_IdDranoTo, the name the pagos command uses for a credit.
            _command["P_IdDranoTo"] = idCredito;
            return _command.GetDecimal(Globales.ConnectionString, conexion);
        }
        #endregion Transacciones
    }
}
