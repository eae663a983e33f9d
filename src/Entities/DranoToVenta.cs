/*
 * Describes a sale credit and what hangs off it. DranoToVenta holds series, folio, status and
 * amount. The contrarecibo types group credits by IdContrarecibo, and the status-change records
 * form a credit's log. Extract fills only the scalar columns. Credito, the four archive places and
 * Log stay null until a caller sets them; the example reads them from ObtenerInfoCreditoPorVenta's
 * result.
 */
using System;
using System.Data.Common;

namespace Evlatia.Entities
{
    /// <summary>
    /// Crédito de una venta, con su lugar en el archivo y su log cuando se consultan.
    /// </summary>
    public class DranoToVenta : Entidad
    {
        public DranoToVenta()
        {
        }

        public DranoToVenta(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint Id { get; set; }
        public uint IdVenta { get; set; }
        public uint IdComprobante { get; set; }
        public string Serie { get; set; }
        public uint Folio { get; set; }
        public StatusDranoTo Status { get; set; }

        /// <summary>
        /// Importe por pagar del crédito.
        /// </summary>
        public decimal Pagado { get; set; }
        public Logical Archivado { get; set; }
        /// <summary>
        /// Set by callers, not by Extract; the same holds for Sobre through Log below.
        /// </summary>
        public CesionCliente Credito { get; set; }
        public DranoToSobre Sobre { get; set; }
        public DranoToCaja Caja { get; set; }
        public DranoToAnaquel Anaquel { get; set; }
        public DranoToAlmacen Almacen { get; set; }
        public DranoToStatusLog Log { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            IdVenta = Valor<uint>(reader, "IdVenta");
            IdComprobante = Valor<uint>(reader, "IdComprobante");
            Serie = Valor<string>(reader, "Serie");
            Folio = Valor<uint>(reader, "Folio");
            // StatusDranoTo is a flags enum, but Parse turns the single letter into one bit. For
            // example, 'R' sits at index 1, giving 1 << 1 = Recibido (2).
            Status = StatusDranoToHelper.Parse(Valor<string>(reader, "CveStatus"));
            Pagado = Valor<decimal>(reader, "Pagado");
            // S gives Si, N gives No, U gives Undefined.
            Archivado = LogicalHelper.Parse(Valor<string>(reader, "CveArchivado"));
        }
    }

    /// <summary>
    /// Built from a reader, it reads rows until the reader is exhausted. The example also builds
    /// one inline to put a single credit into an envelope.
    /// </summary>
    public class DranoToVentas : Coleccion<DranoToVenta>
    {
        public DranoToVentas()
        {
        }

        public DranoToVentas(DbDataReader reader) : base(reader)
        {
        }
    }

    /// <summary>
    /// Crédito visto desde su contrarecibo.
    /// </summary>
    public class DranoToVentaContrarecibo : Entidad
    {
        public DranoToVentaContrarecibo()
        {
        }

        public DranoToVentaContrarecibo(DbDataReader reader)
        {
            Extract(reader);
        }

        /// <summary>
        /// No Id column is read; a row carries only the sale id, its status and the contrarecibo
        /// id.
        /// </summary>
        public uint IdVenta { get; set; }
        public StatusDranoTo Status { get; set; }
        public uint IdContrarecibo { get; set; }

        public override void Extract(DbDataReader reader)
        {
            IdVenta = Valor<uint>(reader, "IdVenta");
            Status = StatusDranoToHelper.Parse(Valor<string>(reader, "CveStatus"));
            IdContrarecibo = Valor<uint>(reader, "IdContrarecibo");
        }
    }

    public class DranoToVentaContrarecibos : Coleccion<DranoToVentaContrarecibo>
    {
        public DranoToVentaContrarecibos()
        {
        }

        public DranoToVentaContrarecibos(DbDataReader reader) : base(reader)
        {
        }
    }

    /// <summary>
    /// Cambio de status de un crédito.
    /// </summary>
    public class DranoToCambioStatus : Entidad
    {
        /// <summary>
        /// This type has no reader constructor. Its rows are built by DranoToStatusLog, whose
        /// Coleccion base creates each with new() and then calls Extract.
        /// </summary>
        public StatusDranoTo Status { get; set; }
        public string Observaciones { get; set; }
        public uint ModificadoPor { get; set; }
        public DateTime Fecha { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Status = StatusDranoToHelper.Parse(Valor<string>(reader, "CveStatus"));
            Observaciones = Valor<string>(reader, "Observaciones");
            ModificadoPor = Valor<uint>(reader, "Usuario");
            // A NULL Fecha reads as DateTime's default, which the example would print as
            // 0001-01-01 00:00.
            Fecha = Valor<DateTime>(reader, "Fecha");
        }
    }

    /// <summary>
    /// Cambios de status de un crédito, del más antiguo al más reciente.
    /// </summary>
    public class DranoToStatusLog : Coleccion<DranoToCambioStatus>
    {
        public DranoToStatusLog()
        {
        }

        public DranoToStatusLog(DbDataReader reader) : base(reader)
        {
        }
    }

    /// <summary>
    /// Contrarecibo header: a policy id, issue and payment dates, notes, and a status parsed from E
    /// or C. Creditos is left for the caller to fill.
    /// </summary>
    public class DranoToContrarecibo : Entidad
    {
        public DranoToContrarecibo()
        {
        }

        public DranoToContrarecibo(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint Id { get; set; }
        public uint IdPolitica { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaPago { get; set; }
        public string Observaciones { get; set; }
        public StatusContrarecibo Status { get; set; }
        public uint ModificadoPor { get; set; }
        public DranoToVentaContrarecibos Creditos { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            IdPolitica = Valor<uint>(reader, "IdPolitica");
            Fecha = Valor<DateTime>(reader, "Fecha");
            FechaPago = Valor<DateTime>(reader, "FechaPago");
            Observaciones = Valor<string>(reader, "Observaciones");
            Status = StatusContrareciboHelper.Parse(Valor<string>(reader, "CveStatus"));
            ModificadoPor = Valor<uint>(reader, "Usuario");
        }
    }

    public class DranoToContrarecibos : Coleccion<DranoToContrarecibo>
    {
        public DranoToContrarecibos()
        {
        }

        public DranoToContrarecibos(DbDataReader reader) : base(reader)
        {
        }
    }
}
