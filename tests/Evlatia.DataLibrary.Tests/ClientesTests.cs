/*
 * Checks that a CesionCliente saved through DADranoToClientes can be read back through BMDranoTo
 * by its id, its request text, its name and its sale. It also checks that saving again under a
 * request that already exists updates that same row and stores a web status. Each test builds its
 * request text and name from the value Bd.Nuevo returns.
 */
using Evlatia.DataLibrary.Data;
using Evlatia.Entities;
using Xunit;

namespace Evlatia.DataLibrary.Tests
{
    /// <summary>
    /// Registros de los clientes de los créditos.
    /// </summary>
    public class ClientesTests
    {
        [Fact]
        public void Cliente_SeGuardaYSeConsultaPorIdSolicitudNombreYVenta()
        {
            var idVenta = Bd.Nuevo();
            var solicitud = "S" + idVenta;
            var cliente = new CesionCliente { IdVenta = idVenta, Solicitud = solicitud, Nombre = "Carla " + idVenta, CobrarRecargo = Logical.Si, CobrarComision = Logical.No };

            Assert.True(DADranoToClientes.Guardar(cliente));

            Assert.Equal(solicitud, BMDranoTo.ObtenerCliente(cliente.Id).Solicitud);
            Assert.Equal(cliente.Id, BMDranoTo.ObtenerCliente(solicitud).Id);
            // Assert.Single fails if more than one client matches, which is why the name carries
            // idVenta.
            Assert.Equal(cliente.Id, Assert.Single(BMDranoTo.ObtenerClientes("0", "Carla " + idVenta)).Id);
            Assert.Equal(idVenta, BMDranoTo.ObtenerVenta(cliente.Id));
            Assert.Equal(Logical.No, DADranoToClientes.ObtenerPorVenta(idVenta).CobrarComision);
        }

        [Fact]
        public void Cliente_UnaSolicitudConocidaSeActualizaYGuardaElEstadoWeb()
        {
            var idVenta = Bd.Nuevo();
            var solicitud = "W" + idVenta;
            var cliente = new CesionCliente { IdCliente = 5, Solicitud = solicitud, Nombre = "Antes" };
            DADranoToClientes.Guardar(cliente);

            // The request text is the one saved above, so the row found by request is expected to
            // be updated in place: its id and IdCliente 5 stay, while Nombre and IdVenta take the
            // values passed here.
            Assert.True(DADranoToClientes.Guardar(0, idVenta, 0, solicitud, "Después", Logical.Si, Logical.No, TipoDranoToCliente.ReferenciaPago, Bd.IdEmpleado));
            Assert.True(DADranoToClientes.GuardarEstatusWebservice(idVenta, 3));

            var leido = BMDranoTo.ObtenerCliente(solicitud);
            Assert.Equal(cliente.Id, leido.Id);
            Assert.Equal("Después", leido.Nombre);
            Assert.Equal(5u, leido.IdCliente);
            Assert.Equal(idVenta, leido.IdVenta);
            Assert.Equal(3, Bd.Sql($"SELECT EstadoWeb FROM DranoToClientes WHERE Id = {cliente.Id}"));
        }
    }
}
