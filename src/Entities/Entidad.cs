using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Evlatia.Entities
{
    /// <summary>
    /// Registro que se llena con las columnas de un lector.
    /// </summary>
    public abstract class Entidad
    {
        /// <summary>
        /// Llena el registro con la fila actual del lector.
        /// </summary>
        /// <param name="reader">Lector posicionado en la fila.</param>
        public abstract void Extract(DbDataReader reader);

        /// <summary>
        /// Obtiene el valor de una columna; un nulo da el valor por omisión.
        /// </summary>
        protected static T Valor<T>(DbDataReader reader, string columna)
        {
            var valor = reader[columna];
            return valor == DBNull.Value ? default(T) : (T)Convert.ChangeType(valor, typeof(T));
        }
    }

    /// <summary>
    /// Colección de registros que se llena con todas las filas de un lector.
    /// </summary>
    public abstract class Coleccion<T> : List<T> where T : Entidad, new()
    {
        protected Coleccion()
        {
        }

        protected Coleccion(int capacidad) : base(capacidad)
        {
        }

        protected Coleccion(DbDataReader reader)
        {
            while (reader.Read())
            {
                var registro = new T();
                registro.Extract(reader);
                Add(registro);
            }
        }
    }
}
