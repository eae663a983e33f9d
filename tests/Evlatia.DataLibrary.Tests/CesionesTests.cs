/*
 * Checks the cesión workflow against the test database: saving and reading cesiones and their
 * detail lines, validating a batch of lines against existing credits, and applying payments that
 * mark credits as paid. Credits come from Bd.Credito and CreditoEnviado, and detail lines point at
 * them through a Serie-Folio text in Factura. The session is the single Thread.CurrentPrincipal
 * that Privilegios reads, and tests swap it with Bd.Sesion partway through, so the order of those
 * calls decides which operations may run. Exception messages are compared word for word, spelling
 * and a trailing space included.
 */
using System;
using System.Linq;
using Evlatia.DataLibrary.Data;
using Evlatia.Entities;
using Xunit;
using Zeion.Exceptions;

namespace Evlatia.DataLibrary.Tests
{
    /// <summary>
    /// Cesiones de créditos, sus detalles, su validación y el pago de los créditos.
    /// </summary>
    public class CesionesTests
    {
        /// <summary>
        /// Each test starts with only the CARGAR permission; MODIFICAR and the others must be
        /// granted explicitly.
        /// </summary>
        public CesionesTests()
        {
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_CARGAR);
        }

        /// <summary>
        /// Un crédito enviado en un contrarecibo, listo para pagarse con una cesión.
        /// </summary>
        private static DranoToVenta CreditoEnviado(decimal pagado = 1000M)
        {
            // The credit is inserted with status key R, then the session switches to the
            // contrarecibo permission to generate one, and back to CARGAR alone. Any other
            // permission the caller held is therefore lost after this helper returns.
            var id = Bd.Credito("R", pagado);
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_CONTRARECIBO);
            BMDranoTo.GenerarContrarecibo(new DranoToContrarecibo { Fecha = DateTime.Today, FechaPago = DateTime.Today }, new[] { id });
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_CARGAR);
            // Reloaded so the returned venta shows its state after the contrarecibo, which the
            // tests treat as sent.
            return BMDranoTo.ObtenerCredito(id);
        }

        /// <summary>
        /// Factura is built as Serie-Folio: serie A with folio 42 gives "A-42", the text that
        /// validation and payment are expected to match. Operacion gets a random suffix so lookups
        /// by operation find only this line.
        /// </summary>
        private static DetalleCesion Detalle(DranoToVenta venta, decimal pagado = 1000M) =>
            new DetalleCesion { Operacion = "OP" + Bd.Nuevo(), Factura = venta.Serie + "-" + venta.Folio, Pagado = pagado, Venta = venta };

        [Fact]
        public void Cesion_SeGuardaYSeConsulta()
        {
            var cesion = new Cesion { FechaCompra = new DateTime(2026, 3, 4), FechaProgramada = new DateTime(2026, 3, 5), FechaPago = new DateTime(2026, 3, 6), Operacion = "OP" + Bd.Nuevo() };

            Assert.True(BMDranoTo.GuardarCesion(cesion));

            var leida = BMDranoTo.ObtenerCesion(cesion.Id);
            Assert.Equal(cesion.Operacion, leida.Operacion);
            Assert.Equal(new DateTime(2026, 3, 6), leida.FechaPago);
            Assert.Empty(leida.Detalles);
            // Passing false is expected to skip loading the lines, leaving Detalles null instead
            // of the empty list of the default read.
            Assert.Null(BMDranoTo.ObtenerCesion(cesion.Id, false).Detalles);
            // Of the three dates only FechaCompra falls on 4 March, so the range search is
            // expected to filter on that date.
            Assert.Contains(BMDranoTo.ObtenerCesiones(new DateTime(2026, 3, 4), new DateTime(2026, 3, 4)), c => c.Id == cesion.Id);
        }

        [Fact]
        public void Cesion_CambiarUnaExistenteRequiereModificar()
        {
            // An Id of uint.MaxValue that matches no saved cesión counts as new: the save succeeds
            // under CARGAR and replaces the Id.
            var cesion = new Cesion { Id = uint.MaxValue, FechaCompra = DateTime.Today, FechaProgramada = DateTime.Today, FechaPago = DateTime.Today };
            Assert.True(BMDranoTo.GuardarCesion(cesion));
            Assert.NotEqual(uint.MaxValue, cesion.Id);

            cesion.Operacion = "Cambiada";
            // Saving again with the now real Id counts as a change and needs MODIFICAR, which the
            // CARGAR-only session lacks.
            Assert.Equal("Modificar privilegio no definidos en la cesión", Assert.Throws<ZeionException>(() => BMDranoTo.GuardarCesion(cesion)).Message);

            // This session holds MODIFICAR alone, without CARGAR, and the update is expected to
            // pass with it.
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_MODIFICAR);
            Assert.True(BMDranoTo.GuardarCesion(cesion));
            Assert.Equal("Cambiada", BMDranoTo.ObtenerCesion(cesion.Id).Operacion);
        }

        [Fact]
        public void Cesion_SeCancelaConSusDetalles()
        {
            var cesion = new Cesion { FechaCompra = DateTime.Today, FechaProgramada = DateTime.Today, FechaPago = DateTime.Today };
            // The cesión has not been saved; adding a line is expected to save it as well and fill
            // cesion.Id, which the cancel below uses.
            BMDranoTo.GuardarDetalleCesion(cesion, new DetalleCesion { Factura = "X1" });

            Bd.Sesion(Privilegios.PERMISO_DRANOTO_MODIFICAR);
            Assert.True(BMDranoTo.CancelarCesion(cesion.Id));

            var leida = BMDranoTo.ObtenerCesion(cesion.Id);
            Assert.Equal(StatusDranoToCesion.Cancelada, leida.Status);
            Assert.Equal(StatusDranoToCesion.Cancelada, Assert.Single(leida.Detalles).Status);
            // Id 0 matches nothing, so cancelling returns false instead of throwing.
            Assert.False(BMDranoTo.CancelarCesion(0));
        }

        [Fact]
        public void Detalle_SeGuardaSeConsultaYSeCancela()
        {
            var cesion = new Cesion { FechaCompra = DateTime.Today, FechaProgramada = DateTime.Today, FechaPago = DateTime.Today };
            var detalle = new DetalleCesion { Operacion = "OP" + Bd.Nuevo(), Sucursal = "12", Factura = "B7", Cedido = 10.5M, PorcentajeIVACapital = 0.16M };

            Assert.True(BMDranoTo.GuardarDetalleCesion(cesion, detalle));

            // The line is added to the caller's own cesion.Detalles as the same object, not as a
            // copy.
            Assert.Same(detalle, Assert.Single(cesion.Detalles));
            Assert.Equal(10.5M, BMDranoTo.ObtenerDetalleCesion(detalle.Id).Cedido);
            Assert.Equal(0.16M, Assert.Single(BMDranoTo.ObtenerDetallesCesion(cesion.Id)).PorcentajeIVACapital);
            Assert.Equal("12", Assert.Single(BMDranoTo.ObtenerDetallesCesionPorOperacion(detalle.Operacion)).Sucursal);
            // Saving a line that already has an Id, and cancelling one, both throw while the
            // session holds only CARGAR.
            Assert.Throws<ZeionException>(() => BMDranoTo.GuardarDetalleCesion(cesion, detalle));
            Assert.Throws<ZeionException>(() => BMDranoTo.CancelarDetalleCesion(detalle.Id));

            Bd.Sesion(Privilegios.PERMISO_DRANOTO_MODIFICAR);
            Assert.True(BMDranoTo.CancelarDetalleCesion(detalle.Id));
            Assert.Equal(StatusDranoToCesion.Cancelada, BMDranoTo.ObtenerDetalleCesion(detalle.Id).Status);
        }

        [Fact]
        public void Validar_MarcaInvalidasLasFacturasSinVentaEnviadaYCopiaLasRegistradas()
        {
            var enviado = CreditoEnviado();
            var recibido = BMDranoTo.ObtenerCredito(Bd.Credito("R"));
            // enviado and registrado go through a contrarecibo, while recibido keeps status key R
            // without one. registrado also gets a saved line with Pagado 77 before validation
            // runs.
            var registrado = CreditoEnviado();
            var cesion = new Cesion { FechaCompra = DateTime.Today, FechaProgramada = DateTime.Today, FechaPago = DateTime.Today };
            var anterior = Detalle(registrado, 77M);
            BMDranoTo.GuardarDetalleCesion(cesion, anterior);
            // Six lines in order: no Factura, a Factura with no serie-folio dash, an unknown
            // serie, a credit not sent, a sent credit, and the Factura of the line saved above.
            var detalles = new DetallesCesion
            {
                new DetalleCesion(), new DetalleCesion { Factura = "123" }, new DetalleCesion { Factura = "ZZ-" + Bd.Nuevo() },
                Detalle(recibido), Detalle(enviado), new DetalleCesion { Factura = anterior.Factura }
            };
            // Venta is cleared on every line, so validation must find the venta from Factura
            // alone.
            foreach (var detalle in detalles)
                detalle.Venta = null;

            Assert.True(BMDranoTo.ValidarCesiones(detalles));

            // The first four lines are Invalida. The unknown Factura stays without a Venta, but
            // the unsent credit is still attached, so Invalida means the line cannot be paid, not
            // only that no venta was found.
            Assert.All(detalles.Take(4), d => Assert.Equal(StatusDranoToCesion.Invalida, d.Status));
            Assert.Null(detalles[2].Venta);
            Assert.Equal(recibido.Id, detalles[3].Venta.Id);
            Assert.Equal(StatusDranoToCesion.Cargada, detalles[4].Status);
            Assert.Equal(enviado.Id, detalles[4].Venta.Id);
            // The repeated Factura is replaced by the stored line: it takes that line's Id and its
            // Pagado of 77.
            Assert.Equal(anterior.Id, detalles[5].Id);
            Assert.Equal(77M, detalles[5].Pagado);
        }

        [Fact]
        public void AplicarPagos_GuardaLaCesionRegistraLaReferenciaAjustaElImporteYPagaElCredito()
        {
            var venta = CreditoEnviado(1000M);
            // Pagado 1000.50 against a credit of 1000 differs by 0.50, below the limit of 1.00
            // that Bd puts in Globales, so the amount is adjusted without the
            // AJUSTAR_IMPORTE_VENTA permission.
            var detalle = Detalle(venta, 1000.50M);
            detalle.Referencia = "REF" + Bd.Nuevo();
            detalle.NombreCliente = "Dora";
            // The cesión has no Id and no FechaCompra; applying the payment saves it, and the test
            // below expects FechaCompra to take the FechaPago value.
            var cesion = new Cesion { Operacion = detalle.Operacion, FechaPago = new DateTime(2026, 5, 1), Detalles = new DetallesCesion { detalle } };

            Assert.True(BMDranoTo.AplicarPagosPorOperacion(cesion));

            var credito = BMDranoTo.ObtenerCredito(venta.Id);
            Assert.Equal(StatusDranoTo.Pagado, credito.Status);
            Assert.Equal(1000.50M, credito.Pagado);
            // After the adjustment the credit's Pagado equals the detail's 1000.50 and nothing is
            // left to pay.
            Assert.Equal(0M, DADranoTo.ObtenerSaldoPorPagar(venta.Id));
            Assert.Equal(StatusDranoTo.Pagado, detalle.Venta.Status);
            Assert.Equal(new DateTime(2026, 5, 1), BMDranoTo.ObtenerCesion(cesion.Id).FechaCompra);
            var pagado = BMDranoTo.ObtenerDetallePorVenta(venta.IdVenta);
            Assert.Equal(detalle.Id, pagado.Id);
            Assert.Equal("Dora", pagado.NombreCliente);
            // The Referencia is stored with the payment, so ObtenerCliente is expected to find the
            // venta through it.
            Assert.Equal(venta.IdVenta, BMDranoTo.ObtenerCliente(detalle.Referencia).IdVenta);
        }

        [Fact]
        public void AplicarPagos_RechazaLosDetallesQueNoSePuedenPagar()
        {
            // A cesión with no Detalles fails first, with this message.
            Assert.Equal("Falta usar el detalle de facturas cesión", Assert.Throws<ZeionException>(() => BMDranoTo.AplicarPagosPorOperacion(new Cesion())).Message);

            var registrado = CreditoEnviado();
            // registrado is paid once here, so a second line for it in the cases below counts as
            // repeated.
            BMDranoTo.AplicarPagosPorOperacion(new Cesion { FechaPago = DateTime.Today, Detalles = new DetallesCesion { Detalle(registrado) } });
            var sinContrarecibo = BMDranoTo.ObtenerCredito(Bd.Credito("E"));
            var contrareciboCancelado = CreditoEnviado();
            // Raw SQL marks this credit's contrarecibo with status key C and leaves the credit
            // itself untouched.
            Bd.Sql($"UPDATE DranoToContrarecibos c JOIN DranoTo t ON t.IdContrarecibo = c.Id SET c.CveStatus = 'C' WHERE t.Id = {contrareciboCancelado.Id}");
            var sinVenta = Detalle(CreditoEnviado());
            sinVenta.Venta = null;
            // A venta built in memory with serie Q and a random folio, never inserted, so no
            // credit matches it.
            var ventaDesconocida = Detalle(new DranoToVenta { Serie = "Q", Folio = Bd.Nuevo() });

            // Each case sends one line in a new cesión and expects this exact message. A credit
            // with status key E that has no contrarecibo gives the same message as a missing
            // venta. The last case differs from 1000 by 1.01, above the 1.00 limit, so it expects
            // the default ValidarPermiso message naming the adjustment permission.
            foreach (var (detalle, mensaje) in new[]
            {
                (Detalle(registrado), "El detalle del crédito está repetido"), (sinVenta, "Falta la venta para el detalle de la aplicación de cesión"),
                (ventaDesconocida, "Falta la venta para el detalle de la aplicación de cesión"),
                (Detalle(BMDranoTo.ObtenerCredito(Bd.Credito("C"))), "El crédito está cancelado y no se puede enviar"),
                (Detalle(BMDranoTo.ObtenerCredito(Bd.Credito("R"))), "El crédito no está enviado y no se puede cancelar "),
                (Detalle(sinContrarecibo), "Falta la venta para el detalle de la aplicación de cesión"),
                (Detalle(contrareciboCancelado), "La venta no es válida para el detalle de la aplicación de cesión"),
                (Detalle(CreditoEnviado(), 1001.01M), "El empleado no tiene el permiso " + Privilegios.PERMISO_DRANOTO_AJUSTAR_IMPORTE_VENTA)
            })
                Assert.Equal(mensaje, Assert.Throws<ZeionException>(() => BMDranoTo.AplicarPagosPorOperacion(new Cesion { Detalles = new DetallesCesion { detalle } })).Message);
        }

        [Fact]
        public void Cesiones_SinPermisoSeRechaza()
        {
            // With no roles each call must throw, whatever its empty argument holds.
            Bd.Sesion();
            Assert.Throws<ZeionException>(() => BMDranoTo.ValidarCesiones(new DetallesCesion()));
            Assert.Throws<ZeionException>(() => BMDranoTo.AplicarPagosPorOperacion(new Cesion()));
            Assert.Throws<ZeionException>(() => BMDranoTo.CancelarCesion(1));
        }
    }
}
