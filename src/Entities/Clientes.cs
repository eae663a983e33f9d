/*
 * Loads three kinds of record from reader rows. CesionCliente is a client entry tied to a sale and
 * a voucher, with its request text, surcharge and commission flags, and a type.
 * DranoTohistoriacredierp is a per-client count of credits with an amount. Empleado is just an id
 * and a name. Each has an empty constructor and one that extracts the current row.
 */
using System.Data.Common;

namespace Evlatia.Entities
{
    /// <summary>
    /// Registro del cliente de un crédito (su solicitud o referencia de pago).
    /// </summary>
    public class CesionCliente : Entidad
    {
        public CesionCliente()
        {
        }

        public CesionCliente(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint Id { get; set; }
        public uint IdCliente { get; set; }
        public uint IdVenta { get; set; }
        public uint IdComprobante { get; set; }
        public string Solicitud { get; set; }
        public string Nombre { get; set; }
        public Logical CobrarRecargo { get; set; }
        public Logical CobrarComision { get; set; }
        /// <summary>
        /// TipoDranoToCliente has a single member, so only CveTipo R maps to a named value. Any
        /// other first letter gives IndexOf -1 cast to the enum.
        /// </summary>
        public TipoDranoToCliente Tipo { get; set; }
        public uint ModificadoPor { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            IdCliente = Valor<uint>(reader, "IdCliente");
            IdVenta = Valor<uint>(reader, "IdVenta");
            IdComprobante = Valor<uint>(reader, "IdComprobante");
            Solicitud = Valor<string>(reader, "Solicitud");
            Nombre = Valor<string>(reader, "Nombre");
            // CveRecargo and CveComision are each parsed by their first letter into Logical (S, N
            // or U).
            CobrarRecargo = LogicalHelper.Parse(Valor<string>(reader, "CveRecargo"));
            CobrarComision = LogicalHelper.Parse(Valor<string>(reader, "CveComision"));
            Tipo = TipoDranoToClienteHelper.Parse(Valor<string>(reader, "CveTipo"));
            ModificadoPor = Valor<uint>(reader, "Usuario");
        }
    }

    /// <summary>
    /// Lists CesionCliente rows; the history and employee records have no list type here.
    /// </summary>
    public class CesionClientes : Coleccion<CesionCliente>
    {
        public CesionClientes()
        {
        }

        public CesionClientes(DbDataReader reader) : base(reader)
        {
        }
    }

    /// <summary>
    /// Historia de los créditos de un cliente: cuántos tiene y su importe por pagar.
    /// </summary>
    public class DranoTohistoriacredierp : Entidad
    {
        public DranoTohistoriacredierp()
        {
        }

        public DranoTohistoriacredierp(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint IdCliente { get; set; }
        /// <summary>
        /// Creditos is read as uint and Importe as decimal; a NULL in either reads as 0.
        /// </summary>
        public uint Creditos { get; set; }
        public decimal Importe { get; set; }

        public override void Extract(DbDataReader reader)
        {
            IdCliente = Valor<uint>(reader, "IdCliente");
            Creditos = Valor<uint>(reader, "Creditos");
            Importe = Valor<decimal>(reader, "Importe");
        }
    }

    /// <summary>
    /// Empleado del sistema.
    /// </summary>
    public class Empleado : Entidad
    {
        public Empleado()
        {
        }

        public Empleado(DbDataReader reader)
        {
            Extract(reader);
        }

        /// <summary>
        /// Employee ids are uint, the same kind of value BMPersonal parses from the session
        /// identity name.
        /// </summary>
        public uint Id { get; set; }
        public string Nombre { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            Nombre = Valor<string>(reader, "Nombre");
        }
    }
}
