namespace Evlatia.DataLibrary.Configuration
{
    /// <summary>
    /// Configuración global que establece la aplicación que usa la librería.
    /// </summary>
    public static class Globales
    {
        /// <summary>
        /// Cadena de conexión a la base de datos.
        /// </summary>
        public static string ConnectionString { get; set; }

        /// <summary>
        /// Diferencia máxima del importe de un documento que se ajusta sin permiso.
        /// </summary>
        public static decimal LimiteAjusteDocumentoDranoToSinPermiso { get; set; }
    }
}
