/*
 * Exercises the credit workflow in BMDranoTo and DADranoTo: lookups by id, invoice, branch and
 * envelope, receiving credits, rejecting them, and generating and paying contrarecibos. The
 * constructor opens a session with the receive, contrarecibo and archive-configuration privileges,
 * and the permission test replaces it with narrower sessions. Credits come from Bd.Credito, with a
 * one-letter status code where a test needs a status other than the default. The first test
 * expects that default to be EnValidacion with 1000 paid. Error texts are compared exactly against
 * ZeionException messages.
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
    /// Créditos, su recepción, su rechazo y sus contrarecibos.
    /// </summary>
    public class CreditosTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this session is opened again before every
        /// test in the class.
        /// </summary>
        public CreditosTests()
        {
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_RECIBIR, Privilegios.PERMISO_DRANOTO_CONTRARECIBO, Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);
        }

        [Fact]
        public void Creditos_SeConsultanPorIdFacturaSucursalYSobre()
        {
            var id = Bd.Credito();
            var credito = BMDranoTo.ObtenerCredito(id);

            Assert.Equal(StatusDranoTo.EnValidacion, credito.Status);
            Assert.Equal(1000M, credito.Pagado);
            Assert.Equal(id, BMDranoTo.ObtenerCreditoPorFactura(credito.Serie, credito.Folio).Id);
            // The id list includes 0, and Assert.Single expects only the real credit back.
            Assert.Equal(id, Assert.Single(BMDranoTo.ObtenerCreditos(new[] { id, 0u })).Id);

            var sobre = new DranoToSobre { Nombre = "S", Documentos = new DranoToVentas { credito } };
            // The lookup below reads sobre.Id after this call.
            BMDranoTo.GuardarSobre(new DranoToCaja { Nombre = "Caja " + Bd.Nuevo() }, sobre);
            Assert.Equal(id, Assert.Single(BMDranoTo.ObtenerCreditosPorSobre(sobre.Id)).Id);
        }

        [Fact]
        public void Creditos_SeFiltranPorTodosLosStatusIndicados()
        {
            var sucursal = Bd.Nuevo();
            // Three credits share one branch and policy 3, with CveStatus V, R and C and
            // CveArchivado S. The flags below combine EnValidacion and Recibido, so exactly the
            // first two are expected back, in insert order.
            foreach (var status in new[] { "V", "R", "C" })
                Bd.Sql($"INSERT INTO DranoTo (IdVenta, IdSucursal, IdPolitica, Serie, Folio, CveStatus, CveArchivado) VALUES ({Bd.Nuevo()}, {sucursal}, 3, 'F', {Bd.Nuevo()}, '{status}', 'S')");

            var creditos = BMDranoTo.ObtenerCreditos(sucursal, 3, StatusDranoTo.EnValidacion | StatusDranoTo.Recibido);

            Assert.Equal(new[] { StatusDranoTo.EnValidacion, StatusDranoTo.Recibido }, creditos.Select(c => c.Status));
            Assert.Empty(DADranoTo.Obtener(sucursal, 3, StatusDranoTo.Recibido, Logical.No));
        }

        [Fact]
        public void Prospecto_DaSuClienteYSuHistoria()
        {
            // The credit is created with 250 paid, which is the Importe the history is expected to
            // report for its single credit.
            var credito = BMDranoTo.ObtenerCredito(Bd.Credito(pagado: 250M));
            var prospecto = Bd.Nuevo();
            DADranoToClientes.Guardar(new CesionCliente { IdCliente = prospecto, IdVenta = credito.IdVenta, Solicitud = "P" + prospecto, Nombre = "Ana" });

            Assert.Equal("Ana", BMDranoTo.ObtenerCreditoporidprospecto(prospecto).Nombre);
            var historia = BMDranoTo.ObtenerCreditoporidprospectohistorico(prospecto);
            Assert.Equal(1u, historia.Creditos);
            Assert.Equal(250M, historia.Importe);
            // A prospect with no linked client yields null, not an empty history.
            Assert.Null(BMDranoTo.ObtenerCreditoporidprospectohistorico(Bd.Nuevo()));
        }

        [Fact]
        public void InfoCredito_DaSuClienteSuLugarEnElArchivoYSuLog()
        {
            var credito = BMDranoTo.ObtenerCredito(Bd.Credito());
            var solicitud = "R" + Bd.Nuevo();
            DADranoToClientes.Guardar(new CesionCliente { IdVenta = credito.IdVenta, Solicitud = solicitud, Nombre = "Beto" });
            // The box below reads anaquel.Id, so the warehouse holding the shelf is saved before
            // the box is built.
            var anaquel = new DranoToAnaquel { Nombre = "A" };
            var almacen = new DranoToAlmacen { Nombre = "Almacén " + Bd.Nuevo(), Anaqueles = new DranoToAnaqueles { anaquel } };
            BMDranoTo.GuardarAlmacen(almacen);
            var caja = new DranoToCaja { IdAnaquel = anaquel.Id, Nombre = "Caja" };
            BMDranoTo.GuardarSobre(caja, new DranoToSobre { Nombre = "Sobre", Documentos = new DranoToVentas { credito } });
            // Receiving the credit gives the single log entry checked below, with status Recibido
            // and this observation.
            BMDranoTo.MarcarCreditoRecibido(credito.Id, "Llegó");

            // Both lookups, by request text and by sale id, are expected to give the same chain:
            // client, envelope, box, shelf, warehouse and log.
            foreach (var info in new[] { BMDranoTo.ObtenerInfoCreditoPorReferencia(solicitud), BMDranoTo.ObtenerInfoCreditoPorVenta(credito.IdVenta) })
            {
                Assert.Equal("Beto", info.Credito.Nombre);
                Assert.Equal("Sobre", info.Sobre.Nombre);
                Assert.Equal(caja.Id, info.Caja.Id);
                Assert.Equal("A", info.Anaquel.Nombre);
                Assert.Equal(almacen.Nombre, info.Almacen.Nombre);
                var cambio = Assert.Single(info.Log);
                Assert.Equal(StatusDranoTo.Recibido, cambio.Status);
                Assert.Equal("Llegó", cambio.Observaciones);
            }
            Assert.Null(BMDranoTo.ObtenerInfoCreditoPorReferencia("sin referencia"));
        }

        [Fact]
        public void Recibir_SoloCreditosEnValidacionYElLoteDevuelveLosYaRecibidos()
        {
            var enValidacion = Bd.Credito();
            // After this call the credit is already received, which is why the third expected
            // error below uses it.
            Assert.True(BMDranoTo.MarcarCreditoRecibido(enValidacion, null));
            Assert.Equal(StatusDranoTo.Recibido, BMDranoTo.ObtenerCredito(enValidacion).Status);

            Assert.Equal("El crédito solicitado no existe", Assert.Throws<ZeionException>(() => BMDranoTo.MarcarCreditoRecibido(0, null)).Message);
            Assert.Equal("Crédito cancelado", Assert.Throws<ZeionException>(() => BMDranoTo.MarcarCreditoRecibido(Bd.Credito("C"), null)).Message);
            Assert.Equal("El crédito no se puede recibir", Assert.Throws<ZeionException>(() => BMDranoTo.MarcarCreditoRecibido(enValidacion, null)).Message);

            var otro = Bd.Credito();
            // The batch mixes a credit in validation, one already received, a cancelled one and id
            // 0. Only the first two are expected back, in input order, and unlike the single call
            // above no error is raised for the others.
            var recibidos = BMDranoTo.MarcarCreditosRecibido(new[] { otro, enValidacion, Bd.Credito("C"), 0u }, "Lote");
            Assert.Equal(new[] { otro, enValidacion }, recibidos.Select(c => c.Id));
            Assert.Equal(StatusDranoTo.Recibido, BMDranoTo.ObtenerCredito(otro).Status);
        }

        [Fact]
        public void Rechazar_RegresaAValidacionSacaDelContrareciboYCancelaConComprobanteCancelado()
        {
            var enviado = Bd.Credito("R");
            var conComprobanteCancelado = Bd.Credito("R");
            var pagado = Bd.Credito("P");
            var comprobante = BMDranoTo.ObtenerCredito(conComprobanteCancelado);
            Bd.Sql($"INSERT INTO Comprobantes (Serie, Folio, CveStatus) VALUES ('{comprobante.Serie}', {comprobante.Folio}, 'C')");
            // Only enviado goes into a contrarecibo, so the test can see it taken out again.
            BMDranoTo.GenerarContrarecibo(new DranoToContrarecibo { Fecha = DateTime.Today, FechaPago = DateTime.Today }, new[] { enviado });

            // Three of the four are expected back as rejected. The checks below expect enviado to
            // be back in validation with IdContrarecibo 0, the credit with a cancelled
            // Comprobantes row to be cancelled, and the paid credit to keep Pagado.
            var rechazados = BMDranoTo.RechazarDocumentos(new[] { enviado, conComprobanteCancelado, pagado, Bd.Credito() }, "Ilegible");

            Assert.Equal(3, rechazados.Count);
            Assert.Equal(StatusDranoTo.EnValidacion, BMDranoTo.ObtenerCredito(enviado).Status);
            Assert.Equal(0u, DADranoTo.ObtenerParaContrarecibo(enviado).IdContrarecibo);
            Assert.Equal(StatusDranoTo.Cancelado, BMDranoTo.ObtenerCredito(conComprobanteCancelado).Status);
            Assert.Equal(StatusDranoTo.Pagado, BMDranoTo.ObtenerCredito(pagado).Status);
        }

        [Fact]
        public void Contrarecibo_SeGeneraSeConsultaYDejaDeEstarPendienteAlPagarse()
        {
            var politica = Bd.Nuevo();
            var ids = new[] { Bd.Credito("R"), Bd.Credito("R") };
            var contrarecibo = new DranoToContrarecibo { IdPolitica = politica, Fecha = DateTime.Today, FechaPago = DateTime.Today.AddDays(30), Observaciones = "Lote" };

            Assert.True(BMDranoTo.GenerarContrarecibo(contrarecibo, ids));

            Assert.Equal(StatusContrarecibo.Enviado, contrarecibo.Status);
            Assert.Equal(2, BMDranoTo.ObtenerContrarecibo(contrarecibo.Id).Creditos.Count);
            Assert.All(BMDranoTo.ObtenerPorContrarecibo(contrarecibo.Id), c => Assert.Equal(StatusDranoTo.Enviado, c.Status));
            // The range runs from yesterday to tomorrow, so a contrarecibo dated today falls
            // inside it.
            var desde = DateTime.Today.AddDays(-1);
            var hasta = DateTime.Today.AddDays(1);
            Assert.Single(BMDranoTo.ObtenerContrarecibos(politica, desde, hasta, StatusContrarecibo.Enviado));
            Assert.Single(BMDranoTo.ObtenerContrarecibosPendientes(politica, desde, hasta));

            foreach (var id in ids)
                Assert.True(DADranoTo.MarcarDocumentoPagado(BMDranoTo.ObtenerCredito(id).IdVenta));
            Assert.Empty(BMDranoTo.ObtenerContrarecibosPendientes(politica, desde, hasta));
            Assert.False(DADranoTo.MarcarDocumentoPagado(BMDranoTo.ObtenerCredito(Bd.Credito()).IdVenta));
        }

        [Fact]
        public void Contrarecibo_RechazaCreditosQueNoPuedenEntrar()
        {
            var asignado = Bd.Credito("R");
            BMDranoTo.GenerarContrarecibo(new DranoToContrarecibo { Fecha = DateTime.Today, FechaPago = DateTime.Today }, new[] { asignado });

            // Each pair is an id and the exact message expected. The cases are id 0, a cancelled
            // credit, the credit already placed in the contrarecibo above, and a default-status
            // credit.
            foreach (var (id, mensaje) in new[] { (0u, "El crédito no está registrado"), (Bd.Credito("C"), "El crédito está cancelado y no se puede añadir"),
                (asignado, "El crédito está en un contrarecibo y no se puede añadir de nuevo"), (Bd.Credito(), "El crédito no está en un contrarecibo") })
                Assert.Equal(mensaje, Assert.Throws<ZeionException>(() => BMDranoTo.GenerarContrarecibo(new DranoToContrarecibo(), new[] { id })).Message);
        }

        [Fact]
        public void Creditos_SinPermisoSeRechaza()
        {
            // With only the contrarecibo privilege, the receive and reject calls must throw; with
            // only the receive privilege, generating a contrarecibo must throw.
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_CONTRARECIBO);
            Assert.Throws<ZeionException>(() => BMDranoTo.MarcarCreditoRecibido(1, null));
            Assert.Throws<ZeionException>(() => BMDranoTo.MarcarCreditosRecibido(new[] { 1u }, null));
            Assert.Throws<ZeionException>(() => BMDranoTo.RechazarDocumentos(new[] { 1u }, null));

            Bd.Sesion(Privilegios.PERMISO_DRANOTO_RECIBIR);
            Assert.Throws<ZeionException>(() => BMDranoTo.GenerarContrarecibo(new DranoToContrarecibo(), new[] { 1u }));
        }
    }
}
