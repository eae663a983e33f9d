/*
 * Covers balances in favour through BMDranoTo and DADranoToSaldosAFavor: saving, lookup,
 * cancelling, applying a balance to a credit and undoing that. The constructor opens a session
 * holding only the apply-balances privilege, and the Saldo helper saves through BMDranoTo under
 * that session. The tests expect an application to pay the lesser of the remaining balance and
 * what the credit still owes.
 */
using System;
using Evlatia.DataLibrary.Data;
using Evlatia.Entities;
using Xunit;
using Zeion.Exceptions;

namespace Evlatia.DataLibrary.Tests
{
    /// <summary>
    /// Saldos a favor y su aplicación a los créditos.
    /// </summary>
    public class SaldosAFavorTests
    {
        public SaldosAFavorTests()
        {
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_APLICAR_SALDOS);
        }

        /// <summary>
        /// Saves a balance whose origin is a credit, with 0 as the origin id unless one is given.
        /// It returns the saved entity so callers can read its Id.
        /// </summary>
        private static DranoToSaldoAFavor Saldo(decimal importe, uint idCredito = 0)
        {
            var saldo = new DranoToSaldoAFavor { Origen = DranoToOrigenSaldoAFavor.Credito, IdOrigen = idCredito, Importe = importe, Observaciones = "Depósito" };
            BMDranoTo.GuardarDranoToSaldoAFavor(saldo);
            return saldo;
        }

        [Fact]
        public void SaldoAFavor_SeGuardaDisponibleYSeConsultaPorIdOrigenYRazonSocial()
        {
            var idCredito = Bd.Credito();
            var nombre = "Elena " + Bd.Nuevo();
            // The client row gives the credit the name that the search by name and today's date
            // uses below.
            DADranoToClientes.Guardar(new CesionCliente { IdVenta = BMDranoTo.ObtenerCredito(idCredito).IdVenta, Solicitud = "E" + Bd.Nuevo(), Nombre = nombre });

            var saldo = Saldo(300M, idCredito);

            Assert.Equal(300M, BMDranoTo.ObtenerDranoToSaldoAFavor(saldo.Id).Saldo);
            var registro = new DranoToSaldoAFavor { Id = saldo.Id };
            Assert.True(BMDranoTo.ObtenerDranoToSaldoAFavor(registro));
            Assert.Equal(idCredito, registro.IdOrigen);
            Assert.Equal(saldo.Id, DADranoToSaldosAFavor.ObtenerPorOrigen(DranoToOrigenSaldoAFavor.Credito, idCredito).Id);
            var hoy = DateTime.Today;
            Assert.Equal(saldo.Id, Assert.Single(BMDranoTo.ObtenerDranoToSaldosAFavor(DranoToOrigenSaldoAFavor.Credito, nombre, hoy, hoy)).Id);
            // The same search restricted to Pendiente is expected to be empty for this newly saved
            // balance.
            Assert.Empty(BMDranoTo.ObtenerDranoToSaldosAFavor(DranoToOrigenSaldoAFavor.Credito, nombre, hoy, hoy, StatusDranoToSaldoAFavor.Pendiente));
        }

        [Fact]
        public void SaldoAFavor_SeCancelaConSusObservaciones()
        {
            var idCredito = Bd.Credito();
            var saldo = Saldo(10M, idCredito);

            Assert.True(BMDranoTo.CancelarDranoToSaldoAFavor(saldo.Id, "Duplicado"));

            Assert.Equal("Duplicado", BMDranoTo.ObtenerDranoToSaldoAFavor(saldo.Id).Observaciones);
            // Assert.Contains is used instead of Single because other cancelled balances from the
            // same day may also match the "0" filter.
            var cancelados = DADranoToSaldosAFavor.Obtener(DranoToOrigenSaldoAFavor.Credito, "0", DateTime.Today, DateTime.Today, StatusDranoToSaldoAFavor.Cancelado);
            Assert.Contains(cancelados, s => s.Id == saldo.Id);
            // Cancelling id 0 returns false instead of throwing.
            Assert.False(BMDranoTo.CancelarDranoToSaldoAFavor(0, null));
        }

        [Fact]
        public void Aplicar_PagaLoMenorEntreElSaldoYLoQueDebeElCredito()
        {
            var saldo = Saldo(500M);
            var liquidado = Bd.Credito("R", 300M);
            var abonado = Bd.Credito("E", 400M);

            // 500 against a credit owing 300 pays it in full, leaving 200 and status
            // PagadoConSaldoAFavor. The remaining 200 against a credit owing 400 pays 200, leaving
            // the balance at 0, the credit Enviado and 200 still to pay.
            Assert.Equal(200M, BMDranoTo.AplicarDranoToSaldoAFavor(saldo.Id, liquidado).Saldo);
            Assert.Equal(StatusDranoTo.PagadoConSaldoAFavor, BMDranoTo.ObtenerCredito(liquidado).Status);

            Assert.Equal(0M, BMDranoTo.AplicarDranoToSaldoAFavor(saldo.Id, abonado).Saldo);
            Assert.Equal(StatusDranoTo.Enviado, BMDranoTo.ObtenerCredito(abonado).Status);
            Assert.Equal(200M, DADranoTo.ObtenerSaldoPorPagar(abonado));
        }

        [Fact]
        public void Aplicar_RechazaCreditosYSaldosQueNoSePuedenAplicar()
        {
            var saldo = Saldo(50M);
            var agotado = Saldo(50M);
            // Applying 50 to a credit owing 80 leaves agotado with nothing, for the used-up case
            // below.
            BMDranoTo.AplicarDranoToSaldoAFavor(agotado.Id, Bd.Credito("R", 80M));

            // Each tuple is a balance id, a credit id and the exact message expected. The refused
            // cases are credit id 0, status codes C, P, S and V, balance id 0, a used-up balance
            // and a credit owing 0.
            foreach (var (idSaldo, idCredito, mensaje) in new[]
            {
                (saldo.Id, 0u, "El crédito solicitado no existe"), (saldo.Id, Bd.Credito("C"), "El crédito está cancelado y no se puede aplicar"),
                (saldo.Id, Bd.Credito("P"), "El crédito está pagado y no se puede aplicar"), (saldo.Id, Bd.Credito("S"), "El crédito está pagado y no se puede aplicar"),
                (saldo.Id, Bd.Credito("V"), "El crédito  aún no está validado no se puede aplicar"), (0u, Bd.Credito("R"), "No se encontró el saldo a favor"),
                (agotado.Id, Bd.Credito("R"), "No se puede cancelar el crédito, está utilizado en un saldo a favor"),
                (saldo.Id, Bd.Credito("R", 0M), "Crédito no tiene valor o ya fue aplicado en un saldo")
            })
                Assert.Equal(mensaje, Assert.Throws<ZeionException>(() => BMDranoTo.AplicarDranoToSaldoAFavor(idSaldo, idCredito)).Message);
        }

        [Fact]
        public void Desaplicar_DevuelveElImporteAlSaldoYElCreditoASuStatusAnterior()
        {
            var saldo = Saldo(100M);
            var idCredito = Bd.Credito("R", 100M);
            BMDranoTo.AplicarDranoToSaldoAFavor(saldo.Id, idCredito);
            // The payment row written by the application is what gets undone, so its Id is read
            // from DranoToPagos.
            var idPago = Convert.ToUInt32(Bd.Sql($"SELECT Id FROM DranoToPagos WHERE IdDranoTo = {idCredito}"));

            Assert.True(BMDranoTo.DesaplicarDranoToSaldoAFavor(idPago));

            Assert.Equal(100M, BMDranoTo.ObtenerDranoToSaldoAFavor(saldo.Id).Saldo);
            Assert.Equal(StatusDranoTo.Recibido, BMDranoTo.ObtenerCredito(idCredito).Status);
            Assert.Equal(100M, DADranoTo.ObtenerSaldoPorPagar(idCredito));
            // Undoing the same payment a second time returns false.
            Assert.False(BMDranoTo.DesaplicarDranoToSaldoAFavor(idPago));
        }

        [Fact]
        public void SaldosAFavor_SinPermisoSeRechaza()
        {
            // With a session holding no privileges, all four balance operations must throw.
            Bd.Sesion();
            Assert.Throws<ZeionException>(() => BMDranoTo.GuardarDranoToSaldoAFavor(new DranoToSaldoAFavor()));
            Assert.Throws<ZeionException>(() => BMDranoTo.CancelarDranoToSaldoAFavor(1, null));
            Assert.Throws<ZeionException>(() => BMDranoTo.AplicarDranoToSaldoAFavor(1, 1));
            Assert.Throws<ZeionException>(() => BMDranoTo.DesaplicarDranoToSaldoAFavor(1));
        }
    }
}
