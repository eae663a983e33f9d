/*
 * Models the four nested places of the document archive: almacén, anaquel, caja and sobre. Each is
 * a DranoToArchivo that reads Id, Nombre, CveStatus and Usuario, then adds its parent's id and a
 * maximum child count from its own columns. Extract never fills the child collections (Anaqueles,
 * Cajas, Sobres, Documentos), so callers attach them, as the example does when saving. Each list
 * type can be built empty, with a capacity, or from every row of a reader.
 */
using System.Data.Common;

namespace Evlatia.Entities
{
    /// <summary>
    /// Datos comunes de los lugares del archivo de documentos: almacén, anaquel, caja y sobre.
    /// </summary>
    public abstract class DranoToArchivo : Entidad
    {
        public uint Id { get; set; }
        public string Nombre { get; set; }
        public Status Status { get; set; }
        public uint ModificadoPor { get; set; }

        /// <summary>
        /// Status comes from the one-letter CveStatus through StatusHelper, which reads its first
        /// character, so that column must hold a non-empty string. A NULL Id or Usuario reads as 0
        /// through Valor.
        /// </summary>
        public override void Extract(DbDataReader reader)
        {
            Id = Valor<uint>(reader, "Id");
            Nombre = Valor<string>(reader, "Nombre");
            Status = StatusHelper.Parse(Valor<string>(reader, "CveStatus"));
            ModificadoPor = Valor<uint>(reader, "Usuario");
        }
    }

    /// <summary>
    /// Top level of the archive; unlike the other three places it reads no parent id column.
    /// </summary>
    public class DranoToAlmacen : DranoToArchivo
    {
        public DranoToAlmacen()
        {
        }

        /// <summary>
        /// Extract is virtual, so this call runs the derived override, which fills the base fields
        /// first and then MaxAnaqueles.
        /// </summary>
        public DranoToAlmacen(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint MaxAnaqueles { get; set; }
        public DranoToAnaqueles Anaqueles { get; set; }

        public override void Extract(DbDataReader reader)
        {
            base.Extract(reader);
            MaxAnaqueles = Valor<uint>(reader, "MaxAnaqueles");
        }
    }

    /// <summary>
    /// Building from a reader calls Read until it returns false, adding one almacén per row.
    /// </summary>
    public class DranoToAlmacenes : Coleccion<DranoToAlmacen>
    {
        public DranoToAlmacenes()
        {
        }

        public DranoToAlmacenes(int capacidad) : base(capacidad)
        {
        }

        public DranoToAlmacenes(DbDataReader reader) : base(reader)
        {
        }
    }

    public class DranoToAnaquel : DranoToArchivo
    {
        public DranoToAnaquel()
        {
        }

        public DranoToAnaquel(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint IdAlmacen { get; set; }
        public uint MaxCajas { get; set; }
        public DranoToCajas Cajas { get; set; }

        public override void Extract(DbDataReader reader)
        {
            base.Extract(reader);
            IdAlmacen = Valor<uint>(reader, "IdAlmacen");
            MaxCajas = Valor<uint>(reader, "MaxCajas");
        }
    }

    public class DranoToAnaqueles : Coleccion<DranoToAnaquel>
    {
        public DranoToAnaqueles()
        {
        }

        public DranoToAnaqueles(int capacidad) : base(capacidad)
        {
        }

        public DranoToAnaqueles(DbDataReader reader) : base(reader)
        {
        }
    }

    public class DranoToCaja : DranoToArchivo
    {
        public DranoToCaja()
        {
        }

        public DranoToCaja(DbDataReader reader)
        {
            Extract(reader);
        }

        /// <summary>
        /// In the example this is taken from the anaquel object after GuardarAlmacen has run with
        /// that same object.
        /// </summary>
        public uint IdAnaquel { get; set; }
        public uint MaxSobres { get; set; }
        public DranoToSobres Sobres { get; set; }

        public override void Extract(DbDataReader reader)
        {
            base.Extract(reader);
            IdAnaquel = Valor<uint>(reader, "IdAnaquel");
            MaxSobres = Valor<uint>(reader, "MaxSobres");
        }
    }

    public class DranoToCajas : Coleccion<DranoToCaja>
    {
        public DranoToCajas()
        {
        }

        public DranoToCajas(int capacidad) : base(capacidad)
        {
        }

        public DranoToCajas(DbDataReader reader) : base(reader)
        {
        }
    }

    public class DranoToSobre : DranoToArchivo
    {
        public DranoToSobre()
        {
        }

        public DranoToSobre(DbDataReader reader)
        {
            Extract(reader);
        }

        public uint IdCaja { get; set; }
        public uint MaxDocumentos { get; set; }
        /// <summary>
        /// Holds sale credits (DranoToVenta), the documents filed in this envelope; Extract leaves
        /// it null.
        /// </summary>
        public DranoToVentas Documentos { get; set; }

        public override void Extract(DbDataReader reader)
        {
            base.Extract(reader);
            IdCaja = Valor<uint>(reader, "IdCaja");
            // The column is named MaxDoctos, not MaxDocumentos.
            MaxDocumentos = Valor<uint>(reader, "MaxDoctos");
        }
    }

    public class DranoToSobres : Coleccion<DranoToSobre>
    {
        public DranoToSobres()
        {
        }

        public DranoToSobres(int capacidad) : base(capacidad)
        {
        }

        public DranoToSobres(DbDataReader reader) : base(reader)
        {
        }
    }
}
