/*
 * Holds cesión data. Cesion is the header, with purchase, scheduled and payment dates, an
 * operation and a status. DetalleCesion is one invoice within it, carrying the amounts and VAT
 * percentages. Neither Extract fills Cesion.Detalles or DetalleCesion.Venta, so callers attach
 * them. Copiar lets one detail take the values of another already loaded.
 */
using System;
using System.Data.Common;

namespace Evlatia.Entities
{
    /// <summary>
    /// Cesión de créditos pagada en una operación.
    /// </summary>
    public class Cesion : Entidad
    {
        public Cesion()
        {
        }

        /// <summary>
        /// Fills every field from the reader's current row. The reader must already be positioned,
        /// because Extract does not call Read.
        /// </summary>
        public Cesion(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint Id { get; set; }
        public DateTime FechaCompra { get; set; }
        public DateTime FechaProgramada { get; set; }
        public DateTime FechaPago { get; set; }
        public string Operacion { get; set; }
        public StatusDranoToCesion Status { get; set; }
        public uint ModificadoPor { get; set; }
        /// <summary>
        /// Not read from the reader; stays null until a caller sets it.
        /// </summary>
        public DetallesCesion Detalles { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            FechaCompra = Valor<DateTime>(reader, "FechaCompra");
            FechaProgramada = Valor<DateTime>(reader, "FechaProgramada");
            FechaPago = Valor<DateTime>(reader, "FechaPago");
            Operacion = Valor<string>(reader, "Operacion");
            Status = StatusDranoToCesionHelper.Parse(Valor<string>(reader, "CveStatus"));
            ModificadoPor = Valor<uint>(reader, "Usuario");
        }
    }

    /// <summary>
    /// Built from a reader, it adds one Cesion per row until Read returns false. Unlike the archive
    /// lists, it has no capacity constructor.
    /// </summary>
    public class Cesiones : Coleccion<Cesion>
    {
        public Cesiones()
        {
        }

        public Cesiones(DbDataReader reader) : base(reader)
        {
        }
    }

    /// <summary>
    /// Factura cedida dentro de una cesión.
    /// </summary>
    public class DetalleCesion : Entidad
    {
        public DetalleCesion()
        {
        }

        public DetalleCesion(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint Id { get; set; }
        public uint IdCesion { get; set; }
        public string Operacion { get; set; }
        public string Sucursal { get; set; }
        public uint IdCliente { get; set; }
        public string Promocion { get; set; }
        public string Factura { get; set; }
        public decimal PorcentajeIVACapital { get; set; }
        public decimal PorcentajeIVAIntereses { get; set; }
        public decimal Cedido { get; set; }
        public decimal IVADiferido { get; set; }
        public decimal Descuento { get; set; }
        public decimal PagoTienda { get; set; }
        public decimal Reserva { get; set; }
        public decimal Pagado { get; set; }
        public decimal Intereses { get; set; }
        public Logical PrimerCredito { get; set; }
        public StatusDranoToCesion Status { get; set; }
        public uint ModificadoPor { get; set; }

        /// <summary>
        /// Referencia de pago del cliente (la solicitud de su registro de cliente).
        /// </summary>
        public string Referencia { get; set; }
        public string NombreCliente { get; set; }
        /// <summary>
        /// Linked sale credit; neither Extract nor Copiar sets it.
        /// </summary>
        public DranoToVenta Venta { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            IdCesion = Valor<uint>(reader, "IdCesion");
            // Operacion and Sucursal are strings read from the IdOperacion and IdSucursal columns;
            // a NULL in either gives null.
            Operacion = Valor<string>(reader, "IdOperacion");
            Sucursal = Valor<string>(reader, "IdSucursal");
            IdCliente = Valor<uint>(reader, "IdCliente");
            Promocion = Valor<string>(reader, "CvePromocion");
            Factura = Valor<string>(reader, "Factura");
            // Decimal columns go through Convert.ChangeType in Valor, so NULL percentages or
            // amounts read as 0.
            PorcentajeIVACapital = Valor<decimal>(reader, "PctIvaCapital");
            PorcentajeIVAIntereses = Valor<decimal>(reader, "PctIvaIntereses");
            Cedido = Valor<decimal>(reader, "ImpCedido");
            IVADiferido = Valor<decimal>(reader, "IvaDiferido");
            Descuento = Valor<decimal>(reader, "ImpDescuento");
            PagoTienda = Valor<decimal>(reader, "ImpPagoTienda");
            Reserva = Valor<decimal>(reader, "ImpReserva");
            Pagado = Valor<decimal>(reader, "ImpPagado");
            Intereses = Valor<decimal>(reader, "ImpIntereses");
            // CvePrimerCredito is parsed by its first character: S gives Si, N gives No, U gives
            // Undefined.
            PrimerCredito = LogicalHelper.Parse(Valor<string>(reader, "CvePrimerCredito"));
            Status = StatusDranoToCesionHelper.Parse(Valor<string>(reader, "CveStatus"));
            ModificadoPor = Valor<uint>(reader, "Usuario");
            // Valor indexes by column name, so the query behind the reader must return the
            // Referencia and NombreCliente columns too.
            Referencia = Valor<string>(reader, "Referencia");
            NombreCliente = Valor<string>(reader, "NombreCliente");
        }

        /// <summary>
        /// Copia los datos de un detalle ya registrado.
        /// </summary>
        /// <param name="origen">Detalle a copiar.</param>
        public void Copiar(DetalleCesion origen)
        {
            // Copies every field that Extract fills, Id included. Venta is not copied and keeps
            // this object's own value.
            Id = origen.Id;
            IdCesion = origen.IdCesion;
            Operacion = origen.Operacion;
            Sucursal = origen.Sucursal;
            IdCliente = origen.IdCliente;
            Promocion = origen.Promocion;
            Factura = origen.Factura;
            PorcentajeIVACapital = origen.PorcentajeIVACapital;
            PorcentajeIVAIntereses = origen.PorcentajeIVAIntereses;
            Cedido = origen.Cedido;
            IVADiferido = origen.IVADiferido;
            Descuento = origen.Descuento;
            PagoTienda = origen.PagoTienda;
            Reserva = origen.Reserva;
            Pagado = origen.Pagado;
            Intereses = origen.Intereses;
            PrimerCredito = origen.PrimerCredito;
            Status = origen.Status;
            ModificadoPor = origen.ModificadoPor;
            Referencia = origen.Referencia;
            NombreCliente = origen.NombreCliente;
        }
    }

    public class DetallesCesion : Coleccion<DetalleCesion>
    {
        public DetallesCesion()
        {
        }

        public DetallesCesion(DbDataReader reader) : base(reader)
        {
        }
    }
}
