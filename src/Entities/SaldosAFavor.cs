/*
 * Reads a balance-in-favour row: its origin kind and id, the original amount and what remains,
 * notes, and the user who changed it. It also provides a list type loaded from every row of a
 * reader.
 */
using System.Data.Common;

namespace Evlatia.Entities
{
    /// <summary>
    /// Depósito a favor que se aplica a créditos.
    /// </summary>
    public class DranoToSaldoAFavor : Entidad
    {
        public DranoToSaldoAFavor()
        {
        }

        public DranoToSaldoAFavor(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint Id { get; set; }
        /// <summary>
        /// Origen and IdOrigen together name the source record. Origen has only one value, Credito,
        /// stored as C.
        /// </summary>
        public DranoToOrigenSaldoAFavor Origen { get; set; }
        public uint IdOrigen { get; set; }
        public decimal Importe { get; set; }

        /// <summary>
        /// Importe que queda por aplicar.
        /// </summary>
        public decimal Saldo { get; set; }
        public string Observaciones { get; set; }
        public uint ModificadoPor { get; set; }

        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            Origen = DranoToOrigenSaldoAFavorHelper.Parse(Valor<string>(reader, "CveOrigen"));
            IdOrigen = Valor<uint>(reader, "IdOrigen");
            Importe = Valor<decimal>(reader, "Importe");
            // Importe and Saldo come from separate columns, so a partly applied deposit shows both
            // the original amount and the remainder.
            Saldo = Valor<decimal>(reader, "Saldo");
            Observaciones = Valor<string>(reader, "Observaciones");
            ModificadoPor = Valor<uint>(reader, "Usuario");
        }
    }

    public class DranoToSaldosAFavor : Coleccion<DranoToSaldoAFavor>
    {
        public DranoToSaldosAFavor()
        {
        }

        public DranoToSaldosAFavor(DbDataReader reader) : base(reader)
        {
        }
    }
}
