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
    /// Static data access for saldos a favor: lookups, listing, saving, applying, undoing an
    /// applied payment and cancelling. Each method runs a named command and passes the optional
    /// external connection and transaction through.
    /// </summary>
    public class DADranoToSaldosAFavor
    {
        #region Consultas
        /// <summary>
        /// Obtiene los datos de un saldos a favor según su identificador.
        /// </summary>
        /// <param name="id">Identificador del saldo a favor.</param>
        /// <param name="conexion">Conexión externa.</param> 
        /// <returns>Saldo a favor obtenido.</returns>
        public static DranoToSaldoAFavor Obtener(uint id, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.ObtenerPorId");
            _command["P_Id"] = id;
            // This yields null when no saldo has this id or the result is of another type.
            return _command.GetEntity(Globales.ConnectionString, typeof(DranoToSaldoAFavor), conexion) as DranoToSaldoAFavor;
        }
        /// <summary>
        /// Obtiene los datos de un saldo a favor por su ID.
        /// </summary>
        /// <param name="registro">Registro donde almacenar la información. El ID del saldo a favor debe estar definido.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <returns>Indica si la operación fue exitosa.</returns>
        public static bool ObtenerPorId(DranoToSaldoAFavor registro, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.ObtenerPorId");
            // This fills the caller's instance. registro must be non-null with Id set, and Guardar
            // relies on this method to reload the saved row.
            _command["P_Id"] = registro.Id;
            return _command.Execute(Globales.ConnectionString, registro, conexion);
        }
        /// <summary>
        /// Obtiene la lista de saldos a favor existente.
        /// </summary>
        /// <param name="origen">Origen.</param>
        /// <param name="razonSocial">Razón social.</param>
        /// <param name="fechaInicial">Fecha inicial.</param>
        /// <param name="fechaFinal">Fecha final.</param>
        /// <param name="status">Status del saldo a favor.</param>
        /// <param name="pagina">Página a leer.</param>
        /// <param name="registros">Número de registros por página a leer.</param>
        /// <param name="conexion">Conexión externa.</param> 
        /// <returns>Listado de saldos a favor.</returns>
        public static DranoToSaldosAFavor Obtener(DranoToOrigenSaldoAFavor origen, string razonSocial, DateTime fechaInicial, 
            DateTime fechaFinal, StatusDranoToSaldoAFavor status = StatusDranoToSaldoAFavor.Pendiente, uint pagina = 0, uint registros = 0,
            DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.Obtener");
            _command["P_CveOrigen"] = DranoToOrigenSaldoAFavorHelper.ToString(origen);
            _command["P_RazonSocial"] = razonSocial;
            _command["P_FechaInicial"] = fechaInicial;
            _command["P_FechaFinal"] = fechaFinal;
            // When omitted, status is Pendiente and that value is sent as the filter.
            _command["P_CveStatus"] = StatusDranoToSaldoAFavorHelper.ToString(status);
            _command["P_Pagina"] = pagina;
            _command["P_Registros"] = registros;
            return _command.GetCollection(Globales.ConnectionString, typeof(DranoToSaldosAFavor), conexion) as DranoToSaldosAFavor;
        }
        /// <summary>
        /// Obtiene los datos de un saldo a favor por su origen.
        /// </summary>
        /// <param name="origen">Origen.</param>
        /// <param name="idOrigen">Identificador del origen.</param>
        /// <param name="conexion">Conexión externa.</param> 
        /// <returns>Saldo a favor obtenido.</returns>
        public static DranoToSaldoAFavor ObtenerPorOrigen(DranoToOrigenSaldoAFavor origen, uint idOrigen, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.ObtenerPorOrigen");
            // Both origen and idOrigen are sent, so the same idOrigen under another origen is a
            // separate lookup.
            _command["P_CveOrigen"] = DranoToOrigenSaldoAFavorHelper.ToString(origen);
            _command["P_IdOrigen"] = idOrigen;
            return _command.GetEntity(Globales.ConnectionString, typeof(DranoToSaldoAFavor), conexion) as DranoToSaldoAFavor;
        }
        #endregion Consultas

        #region Transacciones
        /// <summary>
        /// Aplica un saldo a favor a su crédito correspondiente.
        /// </summary>
        /// <param name="idSaldo">Identificador del saldo a favor.</param>
        /// <param name="idCredito">Identificador del crédito.</param>        
        /// <param name="importe">Importe a aplicar.</param>
        /// <param name="idUsuario">Identificador del usuario que realiza el proceso.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool Aplicar(uint idSaldo, uint idCredito, decimal importe, uint idUsuario, DbConnection conexion = null,
            DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.Aplicar");
            _command["P_IdSaldo"] = idSaldo;
            _command["P_IdDranoTo"] = idCredito;
            // The amount to apply is sent as given and is not compared with the saldo here.
            _command["P_Importe"] = importe;
            _command["P_Usuario"] = idUsuario;
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        /// <summary>
        /// Desaplica un pago en un crédito.
        /// </summary>
        /// <param name="idPago">Identificador del pago dentro del crédito.</param>
        /// <param name="idUsuario">Identificador del usuario que realiza el desplique.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <param name="transaccion">Transacciòn externa.</param>
        /// <returns>Indica si el proceso se realizó correctamente.</returns>
        public static bool Desaplicar(uint idPago, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.Desplicar");
            _command["P_IdPago"] = idPago;
            _command["P_Usuario"] = idUsuario;
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        /// <summary>
        /// Guarda los datos de un saldo a favor.
        /// </summary>
        /// <param name="registro">Registro donde almacenar los datos. Si el ID es 0 o es nulo, se creará un nuevo saldo a favor.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool Guardar(DranoToSaldoAFavor registro, DbConnection conexion = null, DbTransaction transaccion = null)
        {

            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.Guardar");
            _command["P_Id"] = registro.Id;
            _command["P_CveOrigen"] = DranoToOrigenSaldoAFavorHelper.ToString(registro.Origen);
            _command["P_IdOrigen"] = registro.IdOrigen;
            _command["P_Importe"] = registro.Importe;
            _command["P_Observaciones"] =registro.Observaciones;
            _command["P_Usuario"] = registro.ModificadoPor;
            bool _ok = false;
            using (TransactionWrapper _transaccion = new TransactionWrapper(Globales.ConnectionString, conexion, transaccion))
            {
                // Unlike GuardarContrarecibo, this overwrites registro.Id with the returned value
                // even when it is 0, so a save that returns no id clears the caller's id.
                registro.Id = _command.GetUInt(_transaccion, "P_Id");
                if (registro.Id != 0)
                    _ok = ObtenerPorId(registro, _transaccion.Connection);
                // Commit runs even when no id came back. In that case the method returns false.
                _transaccion.Commit();
            }
            return _ok;
        }
        /// <summary>
        /// Cancela un saldo a favor.
        /// </summary>
        /// <param name="id">Identificador del saldo a cancelar.</param>
        /// <param name="observaciones">Observaciones de cancelación.</param>
        /// <param name="idUsuario">Identificador del usuario que cancela.</param>
        /// <param name="conexion">Conexión externa.</param>
        /// <param name="transaccion">Transacción externa.</param>
        /// <returns>Indica si la operación se realizó correctamente.</returns>
        public static bool Cancelar(uint id, string observaciones, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null)
        {
            var _command = CommandsHelper.GetCommand("DranoToSaldosAFavor.Cancelar");
            _command["P_IdSaldo"] = id;
            // observaciones are sent as given. Unlike CambiarStatus, blank text is not turned into
            // DBNull here.
            _command["P_Observaciones"] = observaciones;
            _command["P_Usuario"] = idUsuario;
            return _command.TryCommit(Globales.ConnectionString, conexion, transaccion);
        }
        #endregion Transacciones
    }
}
