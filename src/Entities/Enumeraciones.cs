/*
 * Maps each status-like enum to its stored one-letter code. The code is the character of Claves at
 * the enum's ordinal, and Parse reverses this with IndexOf on the stored string's first letter.
 * StatusDranoTo is a bit-flag enum, so its index is the bit position instead of the ordinal.
 */
using System;
using System.Linq;
using System.Numerics;

namespace Evlatia.Entities
{
    // Cada ayudante convierte entre el valor y su clave de una letra en la base de datos.

    public enum Logical { Si, No, Undefined }

    public static class LogicalHelper
    {
        private const string Claves = "SNU";
        public static string ToString(Logical valor) => Claves[(int)valor].ToString();
        /// <summary>
        /// Parse reads only clave[0], so "Si" and "S" both give Si. A letter not in Claves gives
        /// IndexOf -1 cast to the enum.
        /// </summary>
        public static Logical Parse(string clave) => (Logical)Claves.IndexOf(clave[0]);
    }

    public enum Status { Activo, Cancelado, Todos, Ninguno }

    public static class StatusHelper
    {
        private const string Claves = "ACTN";
        public static string ToString(Status valor) => Claves[(int)valor].ToString();
        public static Status Parse(string clave) => (Status)Claves.IndexOf(clave[0]);
    }

    [Flags]
    public enum StatusDranoTo
    {
        EnValidacion = 1,
        Recibido = 2,
        Enviado = 4,
        Pagado = 8,
        PagadoConSaldoAFavor = 16,
        Cancelado = 32
    }

    public static class StatusDranoToHelper
    {
        /// <summary>
        /// Letters follow the bit values: V=1, R=2, E=4, P=8, S=16, C=32. ToMixedString walks this
        /// string, so Recibido|Pagado = 10 yields "R,P" and 0 yields an empty string.
        /// </summary>
        private const string Claves = "VREPSC";
        /// <summary>
        /// Log2 of the value is its bit position: Pagado = 8 gives 3, and Claves[3] is 'P'. For a
        /// combined value only the highest bit counts, so Recibido|Enviado = 6 gives 'E'.
        /// </summary>
        public static string ToString(StatusDranoTo valor) => Claves[BitOperations.Log2((uint)valor)].ToString();
        /// <summary>
        /// 'S' is at index 4, so Parse gives 1 &lt;&lt; 4 = 16, which is PagadoConSaldoAFavor.
        /// </summary>
        public static StatusDranoTo Parse(string clave) => (StatusDranoTo)(1 << Claves.IndexOf(clave[0]));

        /// <summary>
        /// Obtiene las claves de todos los status indicados, separadas por comas.
        /// </summary>
        public static string ToMixedString(StatusDranoTo valor) => string.Join(",", Claves.Where((clave, i) => ((int)valor & (1 << i)) != 0));
    }

    public enum StatusDranoToCesion { Cargada, Invalida, Cancelada }

    public static class StatusDranoToCesionHelper
    {
        private const string Claves = "AIC";
        public static string ToString(StatusDranoToCesion valor) => Claves[(int)valor].ToString();
        public static StatusDranoToCesion Parse(string clave) => (StatusDranoToCesion)Claves.IndexOf(clave[0]);
    }

    public enum StatusContrarecibo { Enviado, Cancelado }

    public static class StatusContrareciboHelper
    {
        private const string Claves = "EC";
        public static string ToString(StatusContrarecibo valor) => Claves[(int)valor].ToString();
        public static StatusContrarecibo Parse(string clave) => (StatusContrarecibo)Claves.IndexOf(clave[0]);
    }

    public enum StatusDranoToSaldoAFavor { Pendiente, Disponible, Cancelado }

    public static class StatusDranoToSaldoAFavorHelper
    {
        private const string Claves = "PDC";
        public static string ToString(StatusDranoToSaldoAFavor valor) => Claves[(int)valor].ToString();
        public static StatusDranoToSaldoAFavor Parse(string clave) => (StatusDranoToSaldoAFavor)Claves.IndexOf(clave[0]);
    }

    /// <summary>
    /// Registro del que proviene un saldo a favor.
    /// </summary>
    public enum DranoToOrigenSaldoAFavor { Credito }

    public static class DranoToOrigenSaldoAFavorHelper
    {
        /// <summary>
        /// Even the single-code helpers index by ordinal, so any new enum member needs a matching
        /// letter appended to Claves.
        /// </summary>
        private const string Claves = "C";
        public static string ToString(DranoToOrigenSaldoAFavor valor) => Claves[(int)valor].ToString();
        public static DranoToOrigenSaldoAFavor Parse(string clave) => (DranoToOrigenSaldoAFavor)Claves.IndexOf(clave[0]);
    }

    public enum TipoDranoToCliente { ReferenciaPago }

    public static class TipoDranoToClienteHelper
    {
        private const string Claves = "R";
        public static string ToString(TipoDranoToCliente valor) => Claves[(int)valor].ToString();
        public static TipoDranoToCliente Parse(string clave) => (TipoDranoToCliente)Claves.IndexOf(clave[0]);
    }
}
