using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using Evlatia.DataLibrary.Configuration;
using Evlatia.DataLibrary.Data;
using Evlatia.Entities;
using Zeion.Data.Wrappers;
using Zeion.Exceptions;

using res = Evlatia.DataLibrary.Properties.Resources;

namespace Evlatia.DataLibrary
{
    /// <summary>Business manager for DranoTo.</summary>
    public class BMDranoTo
    {
        #region Cesiones

        /// <summary>
        /// Obtener una cesión con los detalles indicados.
        /// </summary>
        /// <param name="id">Identificador de la cesión.</param>
        /// <param name="incluirDetalles">Indica si se deben incluir los detalles de la cesión.</param>
        /// <returns>Cesión encontrada por el identificador proporcionado.</returns>
        public static Cesion ObtenerCesion(uint id, bool incluirDetalles = true) => DACesiones.Obtener(id, null, incluirDetalles);

        /// <summary>
        /// Obtiene las cesiones por las fechas indicadas.
        /// </summary>
        /// <param name="fechaInicial">Fecha inicial.</param>
        /// <param name="fechaFinal">Fecha final.</param>
        /// <param name="pagina">Indica la página de la consulta.</param>
        /// <param name="registros">Indica la cantidad de registros de la página.</param>
        /// <returns>Colección de cesiones.</returns>
        public static Cesiones ObtenerCesiones(DateTime fechaInicial, DateTime fechaFinal, uint pagina = 0, uint registros = 0) => DACesiones.Obtener(fechaInicial, fechaFinal, pagina, registros);

        /// <summary>
        /// Guarda la cesión indicada.
        /// </summary>
        /// <param name="registro">Cesión a guardar.</param>
        /// <param name="incluirDetalles">Indica si se deben incluir los detalles de la cesión.</param>
        /// <returns>
        /// True si la cesión se guardó correctamente; de lo contrario False.
        /// </returns>
        public static bool GuardarCesion(Cesion registro, bool incluirDetalles = true)
        {
            var id = registro.Id;

            // An id that is not found is reset to 0, so the record is saved as new without the
            // modify permission. Only an existing cesion requires it.
            if (id > 0)
            {
                var existente = DACesiones.Obtener(id, null, true);

                if (existente == null)
                    registro.Id = 0;
                else
                    Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_MODIFICAR, res.ModificarCesionSinPrivilegios);
            }

            // This is set on every save, new or existing, from the employee in session.
            registro.ModificadoPor = BMPersonal.ObtenerIdEmpleadoEnSesion();

            return DACesiones.Guardar(registro, null, null, incluirDetalles);
        }

        /// <summary>
        /// Cancela la cesión indicada.
        /// </summary>
        /// <param name="id">Identificador de la cesión a cancelar.</param>
        /// <returns>
        /// True si la cesión se cancelo correctamente; de lo contrario False.
        /// </returns>
        public static bool CancelarCesion(uint id)
        {
            // The permission is checked before anything is cancelled.
            Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_MODIFICAR);

            return DACesiones.Cancelar(id, BMPersonal.ObtenerIdEmpleadoEnSesion(), null, null);
        }

        /// <summary>
        /// Valida las cesiones indicadas por lote.
        /// </summary>
        /// <param name="detalles">Detalles de las cesiones a validar.</param>
        /// <returns>True si los detalles se validaron correctamente; de lo contrario False.</returns>
        public static bool ValidarCesiones(DetallesCesion detalles)
        {
            // Each detail is marked in place and the method always returns true. An unusable
            // detail gets Invalida instead of an exception, so callers must inspect Status.
            Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CARGAR);

            // One connection serves every lookup in the batch.
            using (var wrapper = new ConnectionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                // The pattern is series letters, optional whitespace, then digits, matched
                // anywhere in the text after hyphens are removed. "AB-123" becomes "AB123" and
                // gives series "AB" and folio 123. "FAC 00045" gives "FAC" and 45.
                var regex = new Regex(@"([A-Za-z]+)\s*([0-9]+)");
                uint folio;

                foreach (var detalle in detalles)
                {
                    if (String.IsNullOrWhiteSpace(detalle.Factura))
                    {
                        detalle.Status = StatusDranoToCesion.Invalida;
                        // Skipping here also keeps a blank factura away from Replace below, which
                        // would throw on null.
                        continue;
                    }

                    // Obtenemos el detalle de la cesión ya validada.
                    var detalleCesion = DACesiones.ObtenerDetallePorFactura(detalle.Factura, connection);

                    // When this factura was already validated in a cesion, the stored detail is
                    // copied. The checks below still run and can still set Invalida.
                    if (detalleCesion != null)
                        detalle.Copiar(detalleCesion);

                    // Obtenemos la información de la venta.
                    var matchFactura = regex.Match(detalle.Factura.Replace("-", ""));

                    // No letters-then-digits pair, or a number above UInt32.MaxValue (4294967295),
                    // marks the detail Invalida.
                    if (!matchFactura.Success || !UInt32.TryParse(matchFactura.Groups[2].Value, out folio))
                    {
                        detalle.Status = StatusDranoToCesion.Invalida;
                        continue;
                    }

                    var venta = DADranoTo.ObtenerPorFactura(matchFactura.Groups[1].Value, folio, connection);
                    // The sale is attached even when it then fails the status check, and
                    // AplicarPagosPorOperacion relies on it being set. A detail keeps its current
                    // status only when the sale exists and is Enviado.
                    detalle.Venta = venta;

                    // Si la venta no existe, no está enviada o ya está pagada se marca la cesión como inválida.
                    if (venta == null || venta.Status != StatusDranoTo.Enviado)
                        detalle.Status = StatusDranoToCesion.Invalida;
                }
            }

            return true;
        }

        /// <summary>
        /// Aplica el pago de las cesiones al crédito.
        /// </summary>
        /// <param name="cesion">Cesión con los detalles a aplicar.</param>
        /// <returns>True si se aplica correctamente el pago; de lo contrario False.</returns>
        public static bool AplicarPagosPorOperacion(Cesion cesion)
        {
            // The returned employee id is reused as ModificadoPor for every record written below.
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CARGAR);
            var detalles = cesion.Detalles;

            // A cesion with no details is rejected before any lookup.
            if (detalles == null || detalles.Count < 1)
                throw new ZeionException(res.FaltaDetalleFacturasPorCesion);

            uint idVenta;
            var totalDetalles = detalles.Count;
            var facturasValidas = 0;
            // The limit is read once so every detail in the batch is measured against the same
            // value.
            var limiteAjuste = Globales.LimiteAjusteDocumentoDranoToSinPermiso;

            // Phase one only reads, on a plain connection, and throws on the first invalid detail.
            // No write happens until every detail has passed.
            using (var wrapper = new ConnectionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;

                // Verificamos que todas las ventas existan, tenga el status correcto y no estén archivadas.
                foreach (var detalle in detalles)
                {
                    // Verificamos que la cesión no se haya pagado antes.
                    var detalleCesion = DACesiones.ObtenerDetallePorFactura(detalle.Factura, connection);

                    // A factura may belong to only one cesion. The message reports the earlier
                    // cesion's payment date, which relies on that cesion still being readable.
                    if (detalleCesion != null)
                    {
                        var cesionAnterior = DACesiones.Obtener(detalleCesion.IdCesion, connection, false);

                        throw new ZeionException(res.DetalleCesionRepetido, new object[] { detalle.Factura, detalle.Operacion, cesionAnterior.FechaPago });
                    }

                    // detalle.Venta has to be filled in beforehand, as ValidarCesiones does. A
                    // detail that was never validated, or whose sale was not found, stops here.
                    var venta = detalle.Venta;

                    if (venta == null)
                        throw new ZeionException(res.FaltaVentaDetalleCesionAplicar, new object[] { detalle.Factura });

                    // The sale is read again by Id because the copy on the detail may be stale.
                    // Only Enviado passes, and Cancelado gets its own message.
                    var ventaActual = DADranoTo.Obtener(venta.Id, connection);

                    if (ventaActual == null)
                        throw new ZeionException(res.FaltaVentaDetalleCesionAplicar, new object[] { detalle.Factura });

                    if (ventaActual.Status == StatusDranoTo.Cancelado)
                        throw new ZeionException(res.CreditoCanceladoNoCarga, new object[] { detalle.Factura });

                    if (ventaActual.Status != StatusDranoTo.Enviado)
                        throw new ZeionException(res.CreditoNoEnviadoNoCarga, new object[] { detalle.Factura });

                    idVenta = venta.IdVenta;
                    var contrarecibo = DADranoTo.ObtenerContrareciboPorVenta(idVenta, connection);

                    if (contrarecibo == null)
                        throw new ZeionException(res.FaltaVentaDetalleCesionAplicar, new object[] { detalle.Factura });

                    if (contrarecibo.Status != StatusContrarecibo.Enviado)
                        throw new ZeionException(res.VentaNoValidaDetalleCesionAplicar, new object[] { detalle.Factura, idVenta });

                    // Establecemos el pagado como saldo por pagar para evitar diferencias.
                    venta.Pagado = ventaActual.Pagado;

                    // Verificamos si el importe del detalle es distinto al saldo por pagar actual para obtener autorización.
                    if (Math.Round(Math.Abs(detalle.Pagado - venta.Pagado), 2) > limiteAjuste)
                        Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_AJUSTAR_IMPORTE_VENTA);

                    facturasValidas++;
                }
            }

            // Verificamos que el número de ventas sea el mismo a pesar que se haya omitido facturas.
            if (totalDetalles != facturasValidas)
                throw new ZeionException(res.NumDocumentosValidosDiferenteCesionAplicar, new object[] { totalDetalles, facturasValidas });

            // All writes share this one transaction: the cesion header, client references,
            // details, adjustments and capital payments. It is committed only after the last
            // detail.
            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                var empleado = DAPersonal.ObtenerEmpleado(idEmpleado, connection);

                // Guardamos la cesión.
                cesion.Id = 0;
                cesion.FechaCompra = cesion.FechaPago;
                cesion.FechaProgramada = cesion.FechaPago;
                cesion.ModificadoPor = idEmpleado;
                cesion.Status = StatusDranoToCesion.Cargada;
                DACesiones.Guardar(cesion, connection, transaction, false);

                // This is read after Guardar so the details below are linked to the id the save
                // left on the cesion.
                var idCesion = cesion.Id;
                var fechaPago = cesion.FechaPago;
                var nombreEmpleado = empleado.Nombre;
                string referencia;
                uint idCliente;

                foreach (var detalle in detalles)
                {
                    // This is reset on every pass so a detail without a reference never takes the
                    // previous detail's client id.
                    idCliente = 0;
                    referencia = detalle.Referencia;

                    if (!String.IsNullOrWhiteSpace(referencia))
                    {
                        // The reference is saved first and then read back by reference to get its
                        // id. If the read finds nothing, the detail is stored with IdCliente 0.
                        DADranoToClientes.Guardar(0, detalle.Venta.IdVenta, detalle.Venta.IdComprobante, referencia, detalle.NombreCliente, Logical.Si, Logical.No, TipoDranoToCliente.ReferenciaPago, idEmpleado, connection, transaction);

                        var credito = DADranoToClientes.Obtener(referencia, connection);

                        if (credito != null)
                            idCliente = credito.Id;
                    }

                    // Guardamos los detalles de la cesión.
                    detalle.Id = 0;
                    // The detail Id was cleared just above so every detail is inserted under the
                    // new cesion. The Id it gets from GuardarDetalle is then passed to
                    // AplicarPagoCapital, so the detail save has to come first.
                    detalle.IdCesion = idCesion;
                    detalle.IdCliente = idCliente;
                    detalle.ModificadoPor = idEmpleado;
                    detalle.Status = StatusDranoToCesion.Cargada;
                    DACesiones.GuardarDetalle(detalle, connection, transaction);

                    // Verificamos que el importe sea distinto al saldo por pagar para ajustarlo en ese caso.
                    var venta = detalle.Venta;

                    // The adjustment threshold is one cent, after rounding to two places with the
                    // default banker's rounding. A difference of 0.004 rounds to 0.00 and leaves
                    // the sale untouched. A difference of 0.006 rounds to 0.01 and triggers
                    // AjustarImporte. An exact 0.005 rounds to even, 0.00, and is not adjusted.
                    if (Math.Round(Math.Abs(detalle.Pagado - venta.Pagado), 2) >= 0.01M)
                        DADranoTo.AjustarImporte(venta.Id, detalle.Pagado, idEmpleado, connection, transaction);

                    // Aplicamos el pago del crédito.
                    DACesiones.AplicarPagoCapital(detalle.Id, venta.Id, fechaPago, detalle.Pagado, idEmpleado, connection, transaction);

                    // This runs after the adjustment and the payment, on the same connection, so
                    // what it reads for the venta already includes both.
                    DADranoTo.Obtener(venta, connection);
                }

                // The processed details, now carrying their new ids and client ids, are handed
                // back on the caller's cesion.
                cesion.Detalles = detalles;

                wrapper.Commit();
            }

            return true;
        }

        /// <summary>
        /// Obtener un detalle de cesión de crédito real por su id.
        /// </summary>
        /// <param name="id">Id del registro a obtener.</param>
        /// <returns>Registro encontrado.</returns>
        public static DetalleCesion ObtenerDetalleCesion(uint id) => DACesiones.ObtenerDetalle(id);

        /// <summary>
        /// Obtener los detalles de cesión de la cesión indicada.
        /// </summary>
        /// <param name="idCesion">Identificador la cesión a obtener los detalles.</param>
        /// <returns>Registros encontrados.</returns>
        public static DetallesCesion ObtenerDetallesCesion(uint idCesion) => DACesiones.ObtenerDetalles(idCesion);

        /// <summary>
        /// Obtener los detalles de cesión de la operación indicada.
        /// </summary>
        /// <param name="operacion">Operación de la cesión a obtener los detalles.</param>
        /// <returns>Registros encontrados.</returns>
        public static DetallesCesion ObtenerDetallesCesionPorOperacion(string operacion) => DACesiones.ObtenerDetallesPorOperacion(operacion);

        /// <summary>
        /// Obtener un detalle de cesión de crédito real por el id de la venta.
        /// </summary>
        /// <param name="idVenta">Id de la venta del registro a obtener.</param>
        /// <returns>Registro encontrado.</returns>
        public static DetalleCesion ObtenerDetallePorVenta(uint idVenta) => DACesiones.ObtenerDetallePorVenta(idVenta);

        /// <summary>
        /// Guarda la cesión.
        /// </summary>
        /// <param name="cesion">Cesión a guardar.</param>
        /// <param name="registro">Referencia del registro a guardar.</param>
        /// <returns>True si la cesión y los detalles se guardaron correctamente; de lo contrario False.</returns>
        public static bool GuardarDetalleCesion(Cesion cesion, DetalleCesion registro)
        {
            // The existing-detail check, the cesion save and the detail save all share one
            // transaction.
            var idEmpleado = BMPersonal.ObtenerIdEmpleadoEnSesion();
            var creado = false;

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var id = registro.Id;

                if (id > 0)
                {
                    var existente = DACesiones.ObtenerDetalle(id, wrapper.Connection);

                    // An id that no longer exists is cleared so the detail is inserted, and no
                    // modify permission is asked for. Only an existing detail needs it.
                    if (existente == null)
                        registro.Id = 0;
                    else
                        Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_MODIFICAR, res.ModificarCesionSinPrivilegios);
                }

                // The cesion is saved before the detail so registro can take its Id.
                cesion.ModificadoPor = idEmpleado;

                if (!DACesiones.Guardar(cesion, wrapper.Connection, wrapper.Transaction, false))
                    throw new ZeionException(res.CesionNoGuardada);

                registro.IdCesion = cesion.Id;
                registro.ModificadoPor = idEmpleado;

                creado = DACesiones.GuardarDetalle(registro, wrapper.Connection, wrapper.Transaction);

                // On success, cesion.Detalles holds only this detail, not the cesion's full list.
                if (creado)
                {
                    if (cesion.Detalles == null)
                        cesion.Detalles = new DetallesCesion();
                    else
                        cesion.Detalles.Clear();

                    cesion.Detalles.Add(registro);
                }

                // Commit runs whether or not GuardarDetalle returned true, so the cesion save is
                // kept either way.
                wrapper.Commit();
            }

            return creado;
        }

        /// <summary>
        /// Cancela el detalle de la cesión indicada.
        /// </summary>
        /// <param name="id">Identificador del registro a cancelar.</param>
        /// <returns>
        /// True si el detalle se guardó correctamente; de lo contrario False.
        /// </returns>
        public static bool CancelarDetalleCesion(uint id)
        {
            Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_MODIFICAR, res.ModificarCesionSinPrivilegios);

            return DACesiones.CancelarDetalle(id, BMPersonal.ObtenerIdEmpleadoEnSesion());
        }

        #endregion Cesiones

        #region Crédito

        /// <summary>
        /// Obtener un crédito con los detalles y archivos relacionados.
        /// </summary>
        /// <param name="id">Identificador del crédito a obtener.</param>
        /// <returns>Crédito encontrado por el identificador proporcionado.</returns>
        public static DranoToVenta ObtenerCredito(uint id) => DADranoTo.Obtener(id);

        /// <summary>
        /// Obtener un crédito con los detalles del cliente por su Id
        /// </summary>
        /// <param name="id">Identificador del crédito a obtener</param>
        public static CesionCliente ObtenerCreditoporidprospecto(uint id) => DADranoTo.Obteneridprospecto(id);

        public static DranoTohistoriacredierp ObtenerCreditoporidprospectohistorico(uint id) => DADranoTo.Obteneridprospectohistorico(id);
        /// <summary>
        /// Obtener un crédito con los detalles y archivos relacionados.
        /// </summary>
        /// <param name="serie">Serie de la factura de la venta del crédito a obtener.</param>
        /// <param name="folio">Folio de la factura de la venta del crédito a obtener.</param>
        /// <returns>Crédito encontrado por la serie y el folio proporcionado.</returns>
        public static DranoToVenta ObtenerCreditoPorFactura(string serie, uint folio) => DADranoTo.ObtenerPorFactura(serie, folio);

        /// <summary>
        /// Obtener varios créditos.
        /// </summary>
        /// <param name="ids">Idds de los créditos.</param>
        /// <returns>Créditos encontrados por el ids proporcionado.</returns>
        public static DranoToVentas ObtenerCreditos(uint[] ids)
        {
            var creditos = new DranoToVentas();

            using (var wrapper = new ConnectionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;

                // Ids with no credit are skipped, so the result may be shorter than ids. All reads
                // go over one connection.
                foreach (var idCredito in ids)
                {
                    var dranoToVenta = DADranoTo.Obtener(idCredito, connection);

                    if (dranoToVenta != null)
                        creditos.Add(dranoToVenta);
                }
            }

            return creditos;
        }

        /// <summary>
        /// Obtener los créditos pendientes para enviar por sucursal.
        /// </summary>
        /// <param name="idSucursal">Id de la sucursal.</param>
        /// <param name="idPolitica">Id de la política.</param>
        /// <param name="status">Status de los créditos a buscar.</param>
        /// <param name="pagina">Número de página a consultar.</param>
        /// <param name="registros">Número de registros a consultar.</param>
        /// <returns>Créditos encontrados</returns>
        public static DranoToVentas ObtenerCreditos(uint idSucursal, uint idPolitica, StatusDranoTo status, uint pagina = 0u, uint registros = 0u)
            => DADranoTo.Obtener(idSucursal, idPolitica, status, Logical.Si, pagina, registros, null);

        /// <summary>
        /// Obtiene los créditos por el sobre indicado.
        /// </summary>
        /// <param name="idSobre">Identificador del sobre.</param>
        /// <returns>Colección de créditos.</returns>
        public static DranoToVentas ObtenerCreditosPorSobre(uint idSobre) => DADranoTo.ObtenerPorSobre(idSobre);

        /// <summary>
        /// Obtiene los créditos por el contrarecibo indicado.
        /// </summary>
        /// <param name="idContrarecibo">Identificador del contrarecibo.</param>
        /// <returns>Colección de créditos.</returns>
        public static DranoToVentaContrarecibos ObtenerPorContrarecibo(uint idContrarecibo) => DADranoTo.ObtenerPorContrarecibo(idContrarecibo);

        /// <summary>
        /// Obtiene los contrarecibos por los criterios indicados.
        /// </summary>
        /// <param name="idPolitica">Id de la política.</param>
        /// <param name="fechaInicial">Fecha inicial.</param>
        /// <param name="fechaFinal">Fecha final.</param>
        /// <param name="status">Status de los contrarecibos a buscar.</param>
        /// <returns>Colección de créditos.</returns>
        public static DranoToContrarecibos ObtenerContrarecibos(uint idPolitica, DateTime fechaInicial, DateTime fechaFinal, StatusContrarecibo status)
            => DADranoTo.ObtenerContrarecibos(idPolitica, fechaInicial, fechaFinal, status);

        /// <summary>
        /// Obtiene los contrarecibos pendientes por los criterios indicados.
        /// </summary>
        /// <param name="idPolitica">Id de la política.</param>
        /// <param name="fechaInicial">Fecha inicial.</param>
        /// <param name="fechaFinal">Fecha final.</param>
        /// <returns>Colección de contrarecibos pendientes.</returns>
        public static DranoToContrarecibos ObtenerContrarecibosPendientes(uint idPolitica, DateTime fechaInicial, DateTime fechaFinal)
            => DADranoTo.ObtenerContrarecibosPendientes(idPolitica, fechaInicial, fechaFinal);

        /// <summary>
        /// Obtener la información de un crédito por la referencia indicada.
        /// </summary>
        /// <param name="referencia">Referencia de 10 dígitos relacionada con una venta.</param>
        /// <returns>Crédito encontrado o null.</returns>
        public static DranoToVenta ObtenerInfoCreditoPorReferencia(string referencia)
        {
            // This returns null when the reference is not found or its sale has no credit.
            using (var wrapper = new ConnectionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;

                var referenciaCredito = DADranoToClientes.Obtener(referencia, connection);

                if (referenciaCredito != null)
                {
                    var idVenta = referenciaCredito.IdVenta;
                    var credito = DADranoTo.ObtenerPorVenta(idVenta, connection);

                    if (credito != null)
                    {
                        var idCredito = credito.Id;
                        credito.Credito = referenciaCredito;

                        // The archive location is loaded only for a credit that is not archived
                        // and sits in a sobre.
                        if (credito.Archivado == Logical.No)
                        {
                            var sobre = DAArchivo.ObtenerSobrePorDocumento(idCredito, connection, false);

                            if (sobre != null)
                            {
                                credito.Sobre = sobre;
                                // Caja, anaquel and almacén are read in this order, each from the
                                // id on the one before.
                                credito.Caja = DAArchivo.ObtenerCaja(sobre.IdCaja, connection, false);
                                credito.Anaquel = DAArchivo.ObtenerAnaquel(credito.Caja.IdAnaquel, connection, false);
                                credito.Almacen = DAArchivo.Obtener(credito.Anaquel.IdAlmacen, connection, false);
                            }
                        }

                        // The log is loaded whether or not the credit is archived.
                        credito.Log = DADranoTo.ObtenerLog(idCredito, connection);

                        return credito;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Obtener la información de un crédito por el id de la venta indicado.
        /// </summary>
        /// <param name="idVenta">Identificador de la venta.</param>
        /// <returns>Crédito encontrado o null.</returns>
        public static DranoToVenta ObtenerInfoCreditoPorVenta(uint idVenta)
        {
            using (var wrapper = new ConnectionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;

                var credito = DADranoTo.ObtenerPorVenta(idVenta, connection);

                if (credito != null)
                {
                    var idCredito = credito.Id;
                    credito.Credito = DADranoToClientes.ObtenerPorVenta(idVenta, connection);

                    if (credito.Archivado == Logical.No)
                    {
                        var sobre = DAArchivo.ObtenerSobrePorDocumento(idCredito, connection, false);

                        if (sobre != null)
                        {
                            credito.Sobre = sobre;
                            // Caja, anaquel and almacén are read in this order, each from the id
                            // on the one before.
                            credito.Caja = DAArchivo.ObtenerCaja(sobre.IdCaja, connection, false);
                            credito.Anaquel = DAArchivo.ObtenerAnaquel(credito.Caja.IdAnaquel, connection, false);
                            credito.Almacen = DAArchivo.Obtener(credito.Anaquel.IdAlmacen, connection, false);
                        }
                    }

                    credito.Log = DADranoTo.ObtenerLog(idCredito, connection);

                    return credito;
                }
            }

            return null;
        }

        /// <summary>
        /// Marcar el crédito civil indicado como recibido.
        /// </summary>
        /// <param name="id">Identificdor del crédito</param>
        /// <param name="observaciones">Observaciones del crédito.</param>
        /// <returns>True si se marcó el crédito correctamente; de lo contrario False.</returns>
        public static bool MarcarCreditoRecibido(uint id, string observaciones)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_RECIBIR);
            var credito = DADranoTo.Obtener(id);

            if (credito == null)
                throw new ZeionException(res.CreditoNoEncontrado);

            // Cancelado is checked first so it gets its own message. After that, only EnValidacion
            // may become Recibido.
            if (credito.Status == StatusDranoTo.Cancelado)
                throw new ZeionException(res.CreditoCancelado);

            if (credito.Status != StatusDranoTo.EnValidacion)
                throw new ZeionException(res.CreditoNoRecibir);

            // The credit is looked up by its id, but the status change is keyed by IdVenta.
            return DADranoTo.CambiarStatus(credito.IdVenta, StatusDranoTo.Recibido, observaciones, idEmpleado);
        }

        /// <summary>
        /// Rechaza los documentos indicados.
        /// </summary>
        /// <param name="ids">Ids de los documentos a rechazar.</param>
        /// <param name="observaciones">Observaciones del rechazo.</param>
        /// <returns>Colección de créditos rechazados.</returns>
        public static DranoToVentas RechazarDocumentos(uint[] ids, string observaciones)
        {
            // Missing, cancelled and paid credits are skipped silently and do not appear in the
            // result. Everything runs in one transaction, committed after the loop.
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_RECIBIR);
            uint idVenta;
            var rechazados = new DranoToVentas();

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                foreach (var idCredito in ids)
                {
                    var credito = DADranoTo.Obtener(idCredito, connection);

                    if (credito == null || credito.Status == StatusDranoTo.Cancelado || credito.Status == StatusDranoTo.Pagado || credito.Status == StatusDranoTo.PagadoConSaldoAFavor)
                        continue;

                    idVenta = credito.IdVenta;

                    // A credit already in validation is returned as rejected without another
                    // status change.
                    if (credito.Status == StatusDranoTo.EnValidacion)
                    {
                        rechazados.Add(credito);

                        continue;
                    }

                    // A sent credit loses its contrarecibo before it moves back to EnValidacion.
                    if (credito.Status == StatusDranoTo.Enviado)
                        DADranoTo.EliminarContrarecibo(idCredito, idEmpleado, connection, transaction);

                    // Only credits whose status change succeeded are returned.
                    if (DADranoTo.CambiarStatus(idVenta, StatusDranoTo.EnValidacion, observaciones, idEmpleado, connection, transaction))
                    {
                        credito.Status = StatusDranoTo.EnValidacion;
                        var serie = credito.Serie;
                        var folio = credito.Folio;

                        // After moving back, a credit whose invoice has been cancelled goes
                        // straight on to Cancelado. It is still returned among the rejected ones,
                        // with that status.
                        if (DADranoTo.VerificarComprobanteCancelado(serie, folio, connection))
                        {
                            DADranoTo.CambiarStatus(credito.IdVenta, StatusDranoTo.Cancelado, String.Format(res.CreditoCanceladoPorComprobanteCancelado, serie, folio), idEmpleado, connection, transaction);
                            credito.Status = StatusDranoTo.Cancelado;
                        }

                        rechazados.Add(credito);
                    }
                }

                wrapper.Commit();
            }

            return rechazados;
        }

        /// <summary>
        /// Marcar varios créditos civiles como recibidos.
        /// </summary>
        /// <param name="ids">Idds de los créditos.</param>
        /// <param name="observaciones">Observaciones del crédito.</param>
        /// <returns>Créditos civiles recibidos.</returns>
        public static DranoToVentas MarcarCreditosRecibido(uint[] ids, string observaciones)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_RECIBIR);
            var creditos = new DranoToVentas();

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                foreach (var idCredito in ids)
                {
                    var credito = DADranoTo.Obtener(idCredito, connection);

                    // Only EnValidacion and Recibido credits go on; others are skipped without
                    // error.
                    if (credito == null || credito.Status == StatusDranoTo.Cancelado || (credito.Status != StatusDranoTo.EnValidacion && credito.Status != StatusDranoTo.Recibido))
                        continue;

                    // Credits already received are returned without another write, so repeating a
                    // call gives the same set.
                    if (credito.Status == StatusDranoTo.Recibido)
                    {
                        creditos.Add(credito);

                        continue;
                    }

                    if (DADranoTo.CambiarStatus(credito.IdVenta, StatusDranoTo.Recibido, observaciones, idEmpleado, connection, transaction))
                    {
                        credito.Status = StatusDranoTo.Recibido;
                        creditos.Add(credito);
                    }
                }

                wrapper.Commit();
            }

            return creditos;
        }

        /// <summary>
        /// Obtener un contrarecibo con los detalles y los créditos.
        /// </summary>
        /// <param name="id">Identificador del contrarecibo a obtener.</param>
        /// <returns>Contrarecibo encontrado por el identificador proporcionado.</returns>
        public static DranoToContrarecibo ObtenerContrarecibo(uint id) => DADranoTo.ObtenerContrarecibo(id);

        /// <summary>
        /// Generar el contrarecibo con los crédito especificados.
        /// </summary>
        /// <param name="contrarecibo">Contrarecibo a generar</param>
        /// <param name="ids">Idds de los créditos.</param>
        /// <returns>True si el contrarecibo y la asignación de cracdito se guardaron correctamente; de lo contrario False.</returns>
        public static bool GenerarContrarecibo(DranoToContrarecibo contrarecibo, uint[] ids)
        {
            // This runs in two phases. Every id is first checked on a plain connection, and the
            // first failure throws. The contrarecibo is therefore created only when all credits
            // are Recibido, not cancelled and not yet assigned.
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONTRARECIBO);
            var creditos = new DranoToVentaContrarecibos();

            using (var wrapper = new ConnectionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;

                foreach (var idCredito in ids)
                {
                    var credito = DADranoTo.ObtenerParaContrarecibo(idCredito, connection);

                    if (credito == null)
                        throw new ZeionException(res.CreditoIdNoEncontrado, new object[] { idCredito });

                    if (credito.Status == StatusDranoTo.Cancelado)
                        throw new ZeionException(res.CreditoCanceladoNoContrarecibo, new object[] { credito.IdVenta });

                    // This is checked before the status, so a credit that is already assigned
                    // reports its existing contrarecibo.
                    if (credito.IdContrarecibo != 0)
                        throw new ZeionException(res.CreditoConContrarecibo, new object[] { credito.IdVenta, credito.IdContrarecibo });

                    if (credito.Status != StatusDranoTo.Recibido)
                        throw new ZeionException(res.CreditoNoContrarecibo, new object[] { credito.IdVenta });

                    creditos.Add(credito);
                }
            }

            var idContrarecibo = 0u;

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                contrarecibo.Status = StatusContrarecibo.Enviado;
                contrarecibo.ModificadoPor = idEmpleado;

                // Returning here skips Commit, so no assignment is recorded when the contrarecibo
                // itself is not saved.
                if (!DADranoTo.GuardarContrarecibo(contrarecibo, connection, transaction))
                    return false;

                idContrarecibo = contrarecibo.Id;

                // This iterates ids rather than creditos. Both hold the same credits, because
                // phase one threw on any id it could not accept. A repeated id passes phase one
                // twice, since nothing is assigned yet, and is assigned twice here.
                foreach (var idCredito in ids)
                    DADranoTo.AsignarContrarecibo(idCredito, idContrarecibo, idEmpleado, connection, transaction);

                wrapper.Commit();
            }

            // The committed changes are mirrored on the objects already loaded instead of reading
            // them again.
            foreach (var credito in creditos)
            {
                credito.IdContrarecibo = idContrarecibo;
                credito.Status = StatusDranoTo.Enviado;
            }

            contrarecibo.Creditos = creditos;

            return true;
        }

        #endregion Crédito

        #region Crédito cliente

        /// <summary>
        /// Obtiene la información del cliente del crédito indicado.
        /// </summary>
        /// <param name="id">Identificador del crédito.</param>
        /// <returns>Información del cliente del crédito.</returns>
        public static CesionCliente ObtenerCliente(uint id) => DADranoToClientes.Obtener(id);

        /// <summary>
        /// Obtiene la información del cliente del crédito indicado.
        /// </summary>
        /// <param name="solicitud">Solicitud del crédito.</param>
        /// <returns>Información del cliente del crédito.</returns>
        public static CesionCliente ObtenerCliente(string solicitud) => DADranoToClientes.Obtener(solicitud);

        /// <summary>
        /// Obtiene la información del cliente del crédito indicado.
        /// </summary>
        /// <param name="solicitud">Solicitud del crédito.</param>
        /// <param name="nombre">Nombre del cliente.</param>
        /// <returns>Información del cliente del crédito.</returns>
        public static CesionClientes ObtenerClientes(string solicitud, string nombre) => DADranoToClientes.Obtener(solicitud, nombre);

        /// <summary>
        /// Obtiene la venta asociada al crédito indicado.
        /// </summary>
        /// <param name="idSolicitud">Identificador del crédito.</param>
        /// <returns>Venta del crédito.</returns>
        public static uint ObtenerVenta(uint idSolicitud) => DADranoToClientes.ObtenerVenta(idSolicitud);

        #endregion Crédito cliente

        #region Saldos a favor

        /// <summary>
        /// Obtener un saldo a favor por su identificador.
        /// </summary>
        /// <param name="id">Identificador del saldo a favor.</param>
        /// <returns>Saldo a favor encontrado.</returns>
        public static DranoToSaldoAFavor ObtenerDranoToSaldoAFavor(uint id) => DADranoToSaldosAFavor.Obtener(id);

        /// <summary>
        /// Obtener un saldo a favor por su identificador.
        /// </summary>
        /// <param name="registro">Saldo a favor encontrado.</param>
        /// <returns>True en caso de encontrar el saldo; de lo contrario False.</returns>
        public static bool ObtenerDranoToSaldoAFavor(DranoToSaldoAFavor registro) => DADranoToSaldosAFavor.ObtenerPorId(registro);

        /// <summary>
        /// Obtener la colección de los depósitos que coinciden con el origen y la razón social indicados.
        /// </summary>
        /// <param name="origen">Origen del saldo a favor del cual se obtendrán los depósitos.</param>
        /// <param name="razonSocial">Razón social de los depósitos a obtener.</param>
        /// <param name="fechaInicial">Fecha inicial.</param>
        /// <param name="fechaFinal">Fecha final.</param>
        /// <param name="status">Status del depósito a obtener.</param>
        /// <param name="pagina">Número de página de la consulta.</param>
        /// <param name="registros">Número de registros a obtener.</param>
        /// <returns>Colección de saldos a favor encontrados.</returns>
        public static DranoToSaldosAFavor ObtenerDranoToSaldosAFavor(DranoToOrigenSaldoAFavor origen, string razonSocial, DateTime fechaInicial, DateTime fechaFinal, StatusDranoToSaldoAFavor status = StatusDranoToSaldoAFavor.Disponible, uint pagina = 0u, uint registros = 0u)
            => DADranoToSaldosAFavor.Obtener(origen, razonSocial, fechaInicial, fechaFinal, status, pagina, registros);

        /// <summary>
        /// Guarda el registro indicado del depósito.
        /// </summary>
        /// <param name="registro">Registro a guardar.</param>
        /// <returns>True si el registro se guarda correctamente; de lo contrario False.</returns>
        public static bool GuardarDranoToSaldoAFavor(DranoToSaldoAFavor registro)
        {
            // Id is forced to 0 so every call inserts. The modifying employee comes from the
            // permission check.
            registro.Id = 0u;
            registro.ModificadoPor = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_APLICAR_SALDOS);

            return DADranoToSaldosAFavor.Guardar(registro);
        }

        /// <summary>
        /// Cancela el registro indicado del saldo a favor.
        /// </summary>
        /// <param name="id">Identificador del registro a cancelar.</param>
        /// <param name="observaciones">Observaciones de la cancelación.</param>
        /// <returns>True si el registro se cancela correctamente; de lo contrario False.</returns>
        public static bool CancelarDranoToSaldoAFavor(uint id, string observaciones)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_APLICAR_SALDOS);

            return DADranoToSaldosAFavor.Cancelar(id, observaciones, idEmpleado);
        }

        /// <summary>
        /// Aplica el pago del crédito real con asignación de saldo real indicado con el saldo a favor.
        /// </summary>
        /// <param name="idSaldo">Identificador del saldo a favor.</param>
        /// <param name="idCredito">Identificador del crédito real con asignación.</param>
        /// <returns>Registro del saldo a favor actualizado.</returns>
        public static DranoToSaldoAFavor AplicarDranoToSaldoAFavor(uint idSaldo, uint idCredito)
        {
            // Only credits whose status is none of Cancelado, Pagado, PagadoConSaldoAFavor or
            // EnValidacion can take a balance. These checks run on a plain connection before the
            // transaction.
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_APLICAR_SALDOS);
            decimal importe;

            using (var wrapper = new ConnectionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var credito = DADranoTo.Obtener(idCredito, connection);

                if (credito == null)
                    throw new ZeionException(res.CreditoNoEncontrado);

                if (credito.Status == StatusDranoTo.Cancelado)
                    throw new ZeionException(res.CreditoCanceladoNoSaldoAFavor);

                if (credito.Status == StatusDranoTo.Pagado || credito.Status == StatusDranoTo.PagadoConSaldoAFavor)
                    throw new ZeionException(res.CreditoPagadoNoSaldoAFavor);

                if (credito.Status == StatusDranoTo.EnValidacion)
                    throw new ZeionException(res.CreditoNoValidadoNoSaldoAFavor);

                var saldo = DADranoToSaldosAFavor.Obtener(idSaldo, connection);

                if (saldo == null)
                    throw new ZeionException(res.SaldoAFavorNoEncontrado);

                var importeSaldo = saldo.Saldo;

                // A balance of zero or less counts as already used.
                if (importeSaldo <= 0.0M)
                    throw new ZeionException(res.SaldoAFavorUtilizado);

                // Verificamos que el crédito tenga pendiente por pagar.
                var saldoCredito = DADranoTo.ObtenerSaldoPorPagar(idCredito, connection);

                if (saldoCredito <= 0.0M)
                    throw new ZeionException(res.DranoToSinSaldoNoSaldoAFavor);

                // Aplicamos el importe máximo posible entre el saldo y el crédito.
                if (importeSaldo < saldoCredito)
                    importe = importeSaldo;
                else
                    importe = saldoCredito;
            }

            // The amount applied is the smaller of the two. A balance of 300 against 500 owed
            // applies 300 and uses the balance up. A balance of 800 against 500 applies 500 and
            // leaves 300 available.
            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                DADranoToSaldosAFavor.Aplicar(idSaldo, idCredito, importe, idEmpleado, connection, transaction);

                // The balance is read inside the transaction, after Aplicar, so the returned
                // record shows what remains.
                var saldo = DADranoToSaldosAFavor.Obtener(idSaldo, connection);

                wrapper.Commit();

                return saldo;
            }
        }

        /// <summary>
        /// Desaplica el pago del crédito real con asignación aplicado.
        /// </summary>
        /// <param name="idPago">Identificador del pago aplicado.</param>
        /// <returns>True si se desaplica correctamente; de lo contrario False.</returns>
        public static bool DesaplicarDranoToSaldoAFavor(uint idPago)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_APLICAR_SALDOS);

            return DADranoToSaldosAFavor.Desaplicar(idPago, idEmpleado);
        }

        #endregion Saldos a favor

        #region Archivo

        #region Almacen

        /// <summary>
        /// Obtiene el almacén indicado.
        /// </summary>
        /// <param name="id">Identificador del almacén.</param>
        /// <returns>Almacén encontrado.</returns>
        public static DranoToAlmacen ObtenerAlmacen(uint id) => DAArchivo.Obtener(id);

        /// <summary>
        /// Obtener la colección de almacenes por los criterios de búsqueda indicados.
        /// </summary>
        /// <param name="nombre">Nombre del almacén.</param>
        /// <param name="status">Status del registro a evaluar.</param>
        /// <param name="pagina">Número de página de la consulta.</param>
        /// <param name="registros">Número de registros a obtener.</param>
        /// <returns>Colección de almacenes encontradas.</returns>
        public static DranoToAlmacenes ObtenerAlmacenes(string nombre, Status status = Status.Ninguno, uint pagina = 0u, uint registros = 0u)
            => DAArchivo.Obtener(nombre, status, pagina, registros);

        /// <summary>
        /// Guarda el almacén indicado.
        /// </summary>
        /// <param name="registro">Almacén a guardar.</param>
        /// <returns>True si el almacén se guardó correctamente; de lo contrario False.</returns>
        public static bool GuardarAlmacen(DranoToAlmacen registro)
        {
            var guardado = true;
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;
                var anaqueles = registro.Anaqueles;
                registro.ModificadoPor = idEmpleado;

                guardado = DAArchivo.Guardar(registro, connection, transaction);

                // Anaqueles are saved only when the almacén saved, and each takes the almacén's Id
                // from after the save. Their own results are not checked, and Commit runs in every
                // case.
                if (guardado && anaqueles != null && anaqueles.Count > 0)
                {
                    foreach (var anaquel in anaqueles)
                    {
                        anaquel.IdAlmacen = registro.Id;
                        anaquel.ModificadoPor = idEmpleado;

                        DAArchivo.Guardar(anaquel, connection, transaction);
                    }
                }

                wrapper.Commit();
            }

            return guardado;
        }

        /// <summary>
        /// Cancela el alamacén indicado.
        /// </summary>
        /// <param name="id">Identificador del almacén a cancelar.</param>
        /// <returns>
        /// True si el almacén se cancelo correctamente; de lo contrario False.
        /// </returns>
        public static bool CancelarAlmacen(uint id)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            return DAArchivo.Cancelar(id, idEmpleado);
        }

        /// <summary>
        /// Cancela los almacenes indicados.
        /// </summary>
        /// <param name="ids">Identificadores de los almacenes a cancelar.</param>
        /// <returns>Colección de almacenes cancelados.</returns>
        public static DranoToAlmacenes CancelarAlmacenes(uint[] ids)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);
            var cancelados = new DranoToAlmacenes(ids.Length);

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                foreach (var id in ids)
                {
                    // Only ids whose cancellation succeeds are read back and returned, so the
                    // result can be shorter than ids.
                    if (DAArchivo.Cancelar(id, idEmpleado, connection, transaction))
                        cancelados.Add(DAArchivo.Obtener(id, connection, false));
                }

                wrapper.Commit();
            }

            return cancelados;
        }

        #endregion Almacen

        #region Anaquel

        /// <summary>
        /// Obtiene el anaquel indicado.
        /// </summary>
        /// <param name="id">Identificador del anaquel.</param>
        /// <returns>Anaquel encontrado.</returns>
        public static DranoToAnaquel ObtenerAnaquel(uint id) => DAArchivo.ObtenerAnaquel(id);

        /// <summary>
        /// Obtener la colección de anaqueles por los criterios de búsqueda indicados.
        /// </summary>
        /// <param name="idAlmacen">Identificador del almacen.</param>
        /// <param name="nombre">Nombre del anaquel.</param>
        /// <param name="status">Status del registro a evaluar.</param>
        /// <param name="pagina">Número de página de la consulta.</param>
        /// <param name="registros">Número de registros a obtener.</param>
        /// <returns>Colección de anaqueles encontradas.</returns>
        public static DranoToAnaqueles ObtenerAnaqueles(uint idAlmacen, string nombre, Status status = Status.Ninguno, uint pagina = 0u, uint registros = 0u)
            => DAArchivo.ObtenerAnaqueles(idAlmacen, nombre, status, pagina, registros);

        /// <summary>
        /// Guarda el anaquel indicado.
        /// </summary>
        /// <param name="registro">Anaquel a guardar.</param>
        /// <returns>True si el anaquel se guardó correctamente; de lo contrario False.</returns>
        public static bool GuardarAnaquel(DranoToAnaquel registro)
        {
            var guardado = true;
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;
                var cajas = registro.Cajas;
                registro.ModificadoPor = idEmpleado;

                guardado = DAArchivo.Guardar(registro, connection, transaction);

                // Cajas are saved only when the anaquel saved, and each takes its Id from after
                // the save. Their own results are not checked, and Commit runs in every case.
                if (guardado && cajas != null && cajas.Count > 0)
                {
                    foreach (var caja in cajas)
                    {
                        caja.IdAnaquel = registro.Id;
                        caja.ModificadoPor = idEmpleado;

                        DAArchivo.Guardar(caja, connection, transaction);
                    }
                }

                wrapper.Commit();
            }

            return guardado;
        }

        /// <summary>
        /// Cancela el anaquel indicado.
        /// </summary>
        /// <param name="id">Identificador del anaquel a cancelar.</param>
        /// <returns>
        /// True si el anaquel se cancelo correctamente; de lo contrario False.
        /// </returns>
        public static bool CancelarAnaquel(uint id)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            return DAArchivo.CancelarAnaquel(id, idEmpleado);
        }

        /// <summary>
        /// Cancela los anaqueles indicados.
        /// </summary>
        /// <param name="ids">Identificadores de los anaqueles a cancelar.</param>
        /// <returns>Colección de anaqueles cancelados.</returns>
        public static DranoToAnaqueles CancelarAnaqueles(uint[] ids)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);
            var cancelados = new DranoToAnaqueles(ids.Length);

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                foreach (var id in ids)
                {
                    // Only anaqueles whose cancellation succeeds are read back and returned.
                    if (DAArchivo.CancelarAnaquel(id, idEmpleado, connection, transaction))
                        cancelados.Add(DAArchivo.ObtenerAnaquel(id, connection, false));
                }

                wrapper.Commit();
            }

            return cancelados;
        }

        #endregion Anaquel

        #region Caja

        /// <summary>
        /// Obtiene la caja indicado.
        /// </summary>
        /// <param name="id">Identificador de la caja.</param>
        /// <returns>Caja encontrada.</returns>
        public static DranoToCaja ObtenerCaja(uint id) => DAArchivo.ObtenerCaja(id);

        /// <summary>
        /// Obtener la colección de cajas por los criterios de búsqueda indicados.
        /// </summary>
        /// <param name="idAnaquel">Identificador del anaquel.</param>
        /// <param name="nombre">Nombre de la caja.</param>
        /// <param name="status">Status del registro a evaluar.</param>
        /// <param name="pagina">Número de página de la consulta.</param>
        /// <param name="registros">Número de registros a obtener.</param>
        /// <returns>Colección de cajas encontradas.</returns>
        public static DranoToCajas ObtenerCajas(uint idAnaquel, string nombre, Status status = Status.Ninguno, uint pagina = 0u, uint registros = 0u)
            => DAArchivo.ObtenerCajas(idAnaquel, nombre, status, pagina, registros);

        /// <summary>
        /// Guarda la caja indicada.
        /// </summary>
        /// <param name="registro">Caja a guardar.</param>
        /// <returns>True si la caja se guardó correctamente; de lo contrario False.</returns>
        public static bool GuardarCaja(DranoToCaja registro)
        {
            var guardado = true;
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;
                var sobres = registro.Sobres;
                registro.ModificadoPor = idEmpleado;

                guardado = DAArchivo.Guardar(registro, connection, transaction);

                // Sobres are saved only when the caja saved, and each takes its Id from after the
                // save. Their own results are not checked, and Commit runs in every case.
                if (guardado && sobres != null && sobres.Count > 0)
                {
                    foreach (var sobre in sobres)
                    {
                        sobre.IdCaja = registro.Id;
                        sobre.ModificadoPor = idEmpleado;

                        DAArchivo.Guardar(sobre, connection, transaction);
                    }
                }

                wrapper.Commit();
            }

            return guardado;
        }

        /// <summary>
        /// Cancela la caja indicada.
        /// </summary>
        /// <param name="id">Identificador de la caja a cancelar.</param>
        /// <returns>
        /// True si la caja se cancelo correctamente; de lo contrario False.
        /// </returns>
        public static bool CancelarCaja(uint id)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            return DAArchivo.CancelarCaja(id, idEmpleado);
        }

        /// <summary>
        /// Cancela las cajas indicadas.
        /// </summary>
        /// <param name="ids">Identificadores de las cajas a cancelar.</param>
        /// <returns>Colección de cajas canceladas.</returns>
        public static DranoToCajas CancelarCajas(uint[] ids)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);
            var cancelados = new DranoToCajas(ids.Length);

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                foreach (var id in ids)
                {
                    // Only cajas whose cancellation succeeds are read back and returned.
                    if (DAArchivo.CancelarCaja(id, idEmpleado, connection, transaction))
                        cancelados.Add(DAArchivo.ObtenerCaja(id, connection, false));
                }

                wrapper.Commit();
            }

            return cancelados;
        }

        #endregion Caja

        #region Sobre

        /// <summary>
        /// Obtiene el sobre indicado.
        /// </summary>
        /// <param name="id">Identificador del sobre.</param>
        /// <returns>Sobre encontrado.</returns>
        public static DranoToSobre ObtenerSobre(uint id) => DAArchivo.ObtenerSobre(id);

        /// <summary>
        /// Obtener la colección de sobres por los criterios de búsqueda indicados.
        /// </summary>
        /// <param name="idCaja">Identificador de la caja.</param>
        /// <param name="nombre">Nombre del sobre.</param>
        /// <param name="status">Status del registro a evaluar.</param>
        /// <param name="pagina">Número de página de la consulta.</param>
        /// <param name="registros">Número de registros a obtener.</param>
        /// <returns>Colección de sobres encontradas.</returns>
        public static DranoToSobres ObtenerSobres(uint idCaja, string nombre, Status status = Status.Ninguno, uint pagina = 0u, uint registros = 0u)
            => DAArchivo.ObtenerSobres(idCaja, nombre, status, pagina, registros);

        /// <summary>
        /// Guarda el sobre indicado.
        /// </summary>
        /// <param name="caja">Caja del sobre a guardar.</param>
        /// <param name="registro">Sobre a guardar.</param>
        /// <returns>True si el sobre se guardó correctamente; de lo contrario False.</returns>
        public static bool GuardarSobre(DranoToCaja caja, DranoToSobre registro)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            var idCaja = caja.Id;
            var nombreCaja = caja.Nombre;

            // An id below 1 means a new caja, which needs a name.
            if (idCaja < 1 && String.IsNullOrWhiteSpace(nombreCaja))
                throw new ZeionException(res.FaltaNombreCaja);

            // Sobre names are unique per caja. For a new caja, the lookup runs with id 0 before
            // the caja exists.
            var existente = DAArchivo.ObtenerSobre(idCaja, registro.Nombre, null, false);

            if (existente != null)
                throw new ZeionException(res.SobreArchivoRegistrado);

            var guardado = true;

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                // The new caja is saved first so its Id can be put on the sobre.
                if (idCaja < 1)
                {
                    caja.ModificadoPor = idEmpleado;

                    DAArchivo.Guardar(caja, connection, transaction);

                    idCaja = caja.Id;
                }

                var documentos = registro.Documentos;

                registro.IdCaja = idCaja;
                registro.ModificadoPor = idEmpleado;

                guardado = DAArchivo.Guardar(registro, connection, transaction);

                // Documents are linked only after the sobre is saved and has an Id.
                if (guardado && documentos != null && documentos.Count > 0)
                {
                    foreach (var documento in documentos)
                        DAArchivo.AgregarDocumento(registro.Id, documento.Id, idEmpleado, connection, transaction);

                    // This is called with registro after the links are written, so it is read with
                    // its documents.
                    DAArchivo.ObtenerSobre(registro, connection, true);
                }

                wrapper.Commit();
            }

            return guardado;
        }

        /// <summary>
        /// Cancela el sobre indicado.
        /// </summary>
        /// <param name="id">Identificador del sobre a cancelar.</param>
        /// <returns>
        /// True si el sobre se cancelo correctamente; de lo contrario False.
        /// </returns>
        public static bool CancelarSobre(uint id)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);

            return DAArchivo.CancelarSobre(id, idEmpleado);
        }

        /// <summary>
        /// Cancela los sobres indicados.
        /// </summary>
        /// <param name="ids">Identificadores de los sobres a cancelar.</param>
        /// <returns>Colección de sobres cancelados.</returns>
        public static DranoToSobres CancelarSobres(uint[] ids)
        {
            var idEmpleado = Privilegios.ValidarPermiso(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);
            var cancelados = new DranoToSobres(ids.Length);

            using (var wrapper = new TransactionWrapper(Globales.ConnectionString))
            {
                var connection = wrapper.Connection;
                var transaction = wrapper.Transaction;

                foreach (var id in ids)
                {
                    // Only sobres whose cancellation succeeds are read back and returned.
                    if (DAArchivo.CancelarSobre(id, idEmpleado, connection, transaction))
                        cancelados.Add(DAArchivo.ObtenerSobre(id, connection, false));
                }

                wrapper.Commit();
            }

            return cancelados;
        }

        #endregion Sobre

        #endregion Archivo
    }
}
