/*
 * Exercises the archive's storage hierarchy against the test database: warehouses hold shelves,
 * shelves hold boxes, boxes hold envelopes, and envelopes hold credit documents. Most tests save a
 * record with its children through BMDranoTo, read it back and cancel it, expecting cancellation
 * to set Status to Cancelado while the row stays readable. Names carry a Bd.Nuevo number, so list
 * queries filtered by name are expected to match only this run's rows in a database that keeps
 * earlier data. The constructor grants only the archive configuration permission, and the last
 * test removes it to show that every save and cancel call then throws.
 */
using System;
using Evlatia.DataLibrary.Data;
using Evlatia.Entities;
using Xunit;
using Zeion.Exceptions;

namespace Evlatia.DataLibrary.Tests
{
    /// <summary>
    /// Archivo de documentos: almacenes, anaqueles, cajas y sobres.
    /// </summary>
    public class ArchivoTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one and resets
        /// Thread.CurrentPrincipal to employee 7 with only the archive configuration role; a test
        /// that calls Bd.Sesion itself replaces this session for its remaining lines.
        /// </summary>
        public ArchivoTests()
        {
            Bd.Sesion(Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO);
        }

        [Fact]
        public void Almacen_SeGuardaConSusAnaquelesSeConsultaYSeCancela()
        {
            // The random suffix keeps the name unique, and the Assert.Single on
            // ObtenerAlmacenes(nombre) below depends on it.
            var nombre = "Almacén " + Bd.Nuevo();
            var almacen = new DranoToAlmacen { Nombre = nombre, MaxAnaqueles = 4, Anaqueles = new DranoToAnaqueles { new DranoToAnaquel { Nombre = "A1", MaxCajas = 3 } } };

            // The save is expected to fill almacen.Id, which every read below uses, and to store
            // the nested anaquel in the same call.
            Assert.True(BMDranoTo.GuardarAlmacen(almacen));

            var leido = BMDranoTo.ObtenerAlmacen(almacen.Id);
            Assert.Equal(nombre, leido.Nombre);
            // ModificadoPor is never set on the object; the test expects the id of the employee in
            // session, 7.
            Assert.Equal(Bd.IdEmpleado, leido.ModificadoPor);
            Assert.Equal("A1", Assert.Single(leido.Anaqueles).Nombre);
            Assert.Equal(almacen.Id, Assert.Single(BMDranoTo.ObtenerAlmacenes(nombre)).Id);

            // After cancelling, the row is still found by id with Status.Cancelado, and the status
            // argument moves it from the Activo list to the Cancelado list.
            Assert.True(BMDranoTo.CancelarAlmacen(almacen.Id));
            Assert.Equal(Status.Cancelado, BMDranoTo.ObtenerAlmacen(almacen.Id).Status);
            Assert.Empty(BMDranoTo.ObtenerAlmacenes(nombre, Status.Activo));
            Assert.Single(BMDranoTo.ObtenerAlmacenes(nombre, Status.Cancelado));
        }

        [Fact]
        public void Almacenes_SeCancelanSoloLosQueExisten()
        {
            var almacen = new DranoToAlmacen { Nombre = "Almacén " + Bd.Nuevo(), MaxAnaqueles = 1 };
            BMDranoTo.GuardarAlmacen(almacen);

            // Id 0 matches no almacén, so the result is expected to hold only the one real record;
            // an id that matches nothing is skipped without an exception.
            var cancelados = BMDranoTo.CancelarAlmacenes(new[] { almacen.Id, 0u });

            Assert.Equal(Status.Cancelado, Assert.Single(cancelados).Status);
            // Cancelling a single id that matches nothing (uint.MaxValue) returns false instead of
            // throwing.
            Assert.False(BMDranoTo.CancelarAlmacen(uint.MaxValue));
        }

        [Fact]
        public void Lista_DevuelveLaPaginaIndicada()
        {
            var nombre = "Página " + Bd.Nuevo();
            // Three names share the prefix and end in -1, -2 and -3, so the name filter matches
            // all three, as the next assert checks.
            for (var i = 1; i <= 3; i++)
                BMDranoTo.GuardarAlmacen(new DranoToAlmacen { Nombre = nombre + "-" + i, MaxAnaqueles = 1 });

            Assert.Equal(3, BMDranoTo.ObtenerAlmacenes(nombre).Count);
            Assert.Equal(nombre + "-2", Assert.Single(BMDranoTo.ObtenerAlmacenes(nombre, Status.Todos, 2, 1)).Nombre);
        }

        [Fact]
        public void Anaquel_SeGuardaConSusCajasSeConsultaYSeCancela()
        {
            // IdAlmacen is fixed at 1 instead of created here, and the nested caja has no
            // IdAnaquel; the read below expects it to carry the new anaquel's Id.
            var anaquel = new DranoToAnaquel { IdAlmacen = 1, Nombre = "Anaquel " + Bd.Nuevo(), MaxCajas = 2, Cajas = new DranoToCajas { new DranoToCaja { Nombre = "C1", MaxSobres = 9 } } };

            Assert.True(BMDranoTo.GuardarAnaquel(anaquel));

            var leido = BMDranoTo.ObtenerAnaquel(anaquel.Id);
            Assert.Equal(2u, leido.MaxCajas);
            Assert.Equal(anaquel.Id, Assert.Single(leido.Cajas).IdAnaquel);
            Assert.Single(BMDranoTo.ObtenerAnaqueles(1, anaquel.Nombre));

            Assert.True(BMDranoTo.CancelarAnaquel(anaquel.Id));
            // The anaquel is already cancelled, yet the batch call still returns it with
            // Status.Cancelado, so cancelling twice is not an error.
            Assert.Equal(Status.Cancelado, Assert.Single(BMDranoTo.CancelarAnaqueles(new[] { anaquel.Id })).Status);
        }

        [Fact]
        public void Caja_SeGuardaConSusSobresSeConsultaYSeCancela()
        {
            var caja = new DranoToCaja { IdAnaquel = 1, Nombre = "Caja " + Bd.Nuevo(), MaxSobres = 5, Sobres = new DranoToSobres { new DranoToSobre { Nombre = "S1", MaxDocumentos = 20 } } };

            Assert.True(BMDranoTo.GuardarCaja(caja));

            var leida = BMDranoTo.ObtenerCaja(caja.Id);
            Assert.Equal(caja.Nombre, leida.Nombre);
            // The nested sobre comes back with its MaxDocumentos of 20, which shows that children
            // are saved with their caja.
            Assert.Equal(20u, Assert.Single(leida.Sobres).MaxDocumentos);
            Assert.Single(BMDranoTo.ObtenerCajas(1, caja.Nombre));

            Assert.True(BMDranoTo.CancelarCaja(caja.Id));
            Assert.Equal(Status.Cancelado, Assert.Single(BMDranoTo.CancelarCajas(new[] { caja.Id })).Status);
        }

        [Fact]
        public void Sobre_CreaSuCajaGuardaSusDocumentosYSeCancela()
        {
            // A fresh credit row from Bd.Credito; its id is the document the sobre will hold.
            var idCredito = Bd.Credito();
            var caja = new DranoToCaja { Nombre = "Caja " + Bd.Nuevo(), MaxSobres = 1 };
            var sobre = new DranoToSobre { Nombre = "Sobre 1", MaxDocumentos = 10, Documentos = new DranoToVentas { new DranoToVenta { Id = idCredito } } };

            // The caja has no Id, so the save is expected to create it first and then link the
            // sobre to it, filling both ids.
            Assert.True(BMDranoTo.GuardarSobre(caja, sobre));

            Assert.NotEqual(0u, caja.Id);
            Assert.Equal(caja.Id, sobre.IdCaja);
            var leido = BMDranoTo.ObtenerSobre(sobre.Id);
            Assert.Equal(idCredito, Assert.Single(leido.Documentos).Id);
            Assert.Equal(sobre.Id, Assert.Single(BMDranoTo.ObtenerSobres(caja.Id, "0")).Id);

            Assert.True(BMDranoTo.CancelarSobre(sobre.Id));
            Assert.Equal(Status.Cancelado, Assert.Single(BMDranoTo.CancelarSobres(new[] { sobre.Id })).Status);
        }

        [Fact]
        public void Sobre_SinNombreDeCajaONombreRepetidoSeRechaza()
        {
            // A caja without Nombre is rejected before anything is saved, with this exact message.
            var sinNombre = Assert.Throws<ZeionException>(() => BMDranoTo.GuardarSobre(new DranoToCaja(), new DranoToSobre { Nombre = "S" }));
            Assert.Equal("Falta un nombre de caja para guardar el registro", sinNombre.Message);

            var caja = new DranoToCaja { Nombre = "Caja " + Bd.Nuevo() };
            // The first call creates the caja and fills its Id; the second one reuses that caja
            // and must fail on the repeated sobre name.
            BMDranoTo.GuardarSobre(caja, new DranoToSobre { Nombre = "Repetido" });
            var repetido = Assert.Throws<ZeionException>(() => BMDranoTo.GuardarSobre(caja, new DranoToSobre { Nombre = "Repetido" }));
            Assert.Equal("El sobre ya está registrado", repetido.Message);
        }

        [Fact]
        public void EliminarDocumento_SacaElCreditoDelSobre()
        {
            var idCredito = Bd.Credito();
            var sobre = new DranoToSobre { Nombre = "Sobre", Documentos = new DranoToVentas { new DranoToVenta { Id = idCredito } } };
            BMDranoTo.GuardarSobre(new DranoToCaja { Nombre = "Caja " + Bd.Nuevo() }, sobre);

            // DAArchivo is called directly with the employee id as an argument, so no session
            // check applies. It returns true when it removes the link and false on the second
            // call, when no link is left.
            Assert.True(DAArchivo.EliminarDocumento(sobre.Id, idCredito, Bd.IdEmpleado));

            Assert.Empty(BMDranoTo.ObtenerSobre(sobre.Id).Documentos);
            Assert.False(DAArchivo.EliminarDocumento(sobre.Id, idCredito, Bd.IdEmpleado));
        }

        [Fact]
        public void Archivo_SinPermisoSeRechaza()
        {
            // With no arguments the identity is still authenticated and parses as 7, so
            // ObtenerIdEmpleadoEnSesion succeeds and only the role check can fail.
            Bd.Sesion();
            var llamadas = new Action[]
            {
                () => BMDranoTo.GuardarAlmacen(new DranoToAlmacen()), () => BMDranoTo.CancelarAlmacen(1), () => BMDranoTo.CancelarAlmacenes(new[] { 1u }),
                () => BMDranoTo.GuardarAnaquel(new DranoToAnaquel()), () => BMDranoTo.CancelarAnaquel(1), () => BMDranoTo.CancelarAnaqueles(new[] { 1u }),
                () => BMDranoTo.GuardarCaja(new DranoToCaja()), () => BMDranoTo.CancelarCaja(1), () => BMDranoTo.CancelarCajas(new[] { 1u }),
                () => BMDranoTo.GuardarSobre(new DranoToCaja(), new DranoToSobre()), () => BMDranoTo.CancelarSobre(1), () => BMDranoTo.CancelarSobres(new[] { 1u })
            };

            // Assert.All runs every delegate and reports each one that does not throw
            // ZeionException.
            Assert.All(llamadas, llamada => Assert.Throws<ZeionException>(llamada));
        }
    }
}
