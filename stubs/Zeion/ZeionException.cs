// Sustituto del framework de datos Zeion (no es el original): sólo los miembros que usa Evlatia.
using System;

namespace Zeion.Exceptions
{
    /// <summary>
    /// Excepción de negocio con un mensaje para el usuario.
    /// </summary>
    public class ZeionException : Exception
    {
        public ZeionException(string message) : base(message)
        {
        }

        public ZeionException(string message, object[] args) : base(string.Format(message, args))
        {
        }
    }
}
