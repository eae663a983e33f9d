/*
 * Reads and writes cession headers and their detail lines through named commands from
 * CommandsHelper, filling P_-prefixed parameters from method arguments or entity properties. Every
 * method takes an optional caller connection, and the write methods also take an optional
 * transaction. These go, together with the configured connection string, to a wrapper or command
 * helper, so several calls can share one connection. Header reads can load their detail lines
 * through ObtenerDetalles on the same connection. Each save stores the id returned in P_Id on the
 * entity and, when that id is non-zero, re-reads the record so the entity matches the stored row.
 */
using System;
using System.Data.Common;
using Evlatia.DataLibrary.Configuration;
using Evlatia.Entities;
using Zeion.Data;
using Zeion.Data.Commands;
using Zeion.Data.Wrappers;

namespace Evlatia.DataLibrary.Data
{
    using Entities;

    public class DACesiones
    {
        /// <summary>
        /// Returns null when the lookup yields no row. When incluirDetalles is true, a found header
        /// also gets its Detalles filled by a second query.
        /// </summary>
        public static Cesion Obtener( uint id, DbConnection conexion = null, bool incluirDetalles = true )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesiones.ObtenerPorId" );
            comando[ "P_Id" ] = id;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                Cesion resultado = null;

                // Only the first row is mapped; any further rows the command returns are ignored.
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                        resultado = new Cesion( dr );
                }

                // The details query runs after the reader block has ended, on the wrapper's
                // connection, because many ADO.NET providers allow only one open reader per
                // connection.
                if ( ( resultado != null ) && (incluirDetalles) )
                {
                    resultado.Detalles = ObtenerDetalles( id, con.Connection );
                }

                return resultado;
            }
        }


        /// <summary>
        /// Refreshes an existing entity in place instead of building a new one. Returns false and
        /// leaves registro untouched when no row matches its Id.
        /// </summary>
        public static bool Obtener( Cesion registro, DbConnection conexion = null, bool incluirDetalles = true )
        {
            var id = registro.Id;

            var comando = CommandsHelper.GetCommand( "DranoToCesiones.ObtenerPorId" );
            comando[ "P_Id" ] = id;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                bool resultado = false;

                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                    {
                        // Extract overwrites the entity's fields from the current row, so any
                        // unsaved changes on registro are replaced.
                        registro.Extract( dr );
                        resultado = true;
                    }
                }

                if ( ( resultado ) && ( incluirDetalles ) )
                {
                    registro.Detalles = ObtenerDetalles( id, con.Connection );
                }

                return resultado;
            }
        }


        /// <summary>
        /// Lists headers using a date range plus page and row-count arguments, which default to 0.
        /// P_Id is fixed at 0 for this list query, and details are not loaded here.
        /// </summary>
        public static Cesiones Obtener( DateTime fechaInicial, DateTime fechaFinal, uint pagina = 0, uint registros = 0, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesiones.Obtener" );
            comando[ "P_Id" ]           = 0;
            comando[ "P_FechaInicial" ] = fechaInicial;
            comando[ "P_FechaFinal" ]   = fechaFinal;
            comando[ "P_Pagina" ]       = pagina;
            comando[ "P_Registros" ]    = registros;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    return new Cesiones( dr );
                }
            }
        }


        /// <summary>
        /// Writes header fields only; detail lines are saved separately with GuardarDetalle.
        /// incluirDetalles only controls whether the details are reloaded after the save.
        /// </summary>
        public static bool Guardar( Cesion registro, DbConnection conexion = null, DbTransaction transaccion = null, bool incluirDetalles = true )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesiones.Guardar" );
            comando[ "P_Id" ]               = registro.Id;
            comando[ "P_FechaCompra" ]      = registro.FechaCompra;
            comando[ "P_FechaProgramada" ]  = registro.FechaProgramada;
            comando[ "P_FechaPago" ]        = registro.FechaPago;
            comando[ "P_Operacion" ]        = registro.Operacion;
            // Status is sent as the string code produced by StatusDranoToCesionHelper, not as the
            // enum value.
            comando[ "P_CveStatus" ]        = StatusDranoToCesionHelper.ToString( registro.Status );
            comando[ "P_Usuario" ]          = registro.ModificadoPor;

            bool resultado = false;
            using( var tran = new TransactionWrapper( Globales.ConnectionString, conexion, transaccion ) )
            {
                // The id read back from P_Id replaces registro.Id, so a record sent with Id 0
                // receives the id the command returns.
                registro.Id = comando.GetUInt( tran, "P_Id" );
                // An id of 0 from the command skips the re-read and makes the method return false,
                // yet Commit below still runs.
                if ( registro.Id != 0 )
                    resultado = Obtener( registro, tran.Connection, incluirDetalles );

                // Commit comes after the re-read, so the refresh goes through the transaction's
                // connection before the wrapper is disposed.
                tran.Commit();
            }
            return resultado;
        }


        /// <summary>
        /// Passes the id and user to the cancel command and returns whatever TryCommit reports; no
        /// entity is changed here.
        /// </summary>
        public static bool Cancelar( uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesiones.Cancelar" );
            comando[ "P_Id" ]      = id;
            comando[ "P_Usuario" ] = idUsuario;

            return comando.TryCommit( Globales.ConnectionString, conexion, transaccion );
        }


        /// <summary>
        /// Looks up a single detail by its own id, mapped by GetEntity. The as cast yields null if
        /// the returned object is not a DetalleCesion.
        /// </summary>
        public static DetalleCesion ObtenerDetalle( uint id, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.ObtenerPorId" );
            comando[ "P_Id" ] = id;

            return comando.GetEntity( Globales.ConnectionString, typeof( DetalleCesion ),
                                                       conexion ) as DetalleCesion;
        }


        /// <summary>
        /// In-place variant that GuardarDetalle uses to refresh a saved detail; returns the result
        /// of Execute.
        /// </summary>
        public static bool ObtenerDetalle( DetalleCesion registro, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.ObtenerPorId" );
            comando[ "P_Id" ] = registro.Id;

            return comando.Execute( Globales.ConnectionString, registro, conexion );
        }


        /// <summary>
        /// Builds the collection from every row the reader returns for the header id; both header
        /// Obtener overloads call it to load details.
        /// </summary>
        public static DetallesCesion ObtenerDetalles( uint idCesion, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.ObtenerPorCesion" );
            comando[ "P_IdCesion" ] = idCesion;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    return new DetallesCesion( dr );
                }
            }
        }


        public static DetallesCesion ObtenerDetallesPorOperacion( string operacion, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.ObtenerPorOperacion" );
            comando[ "P_IdOperacion" ] = operacion;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    return new DetallesCesion( dr );
                }
            }
        }


        /// <summary>
        /// Returns the first detail whose invoice matches, or null when none does.
        /// </summary>
        public static DetalleCesion ObtenerDetallePorFactura( string factura, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.ObtenerPorFactura" );
            comando[ "P_Factura" ] = factura;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                        return new DetalleCesion( dr );
                }
            }
            // Reached only when the reader had no row. A found row returns from inside the using
            // blocks, which still dispose the reader and the connection wrapper.
            return null;
        }


        public static DetalleCesion ObtenerDetallePorVenta( uint idVenta, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.ObtenerPorVenta" );
            comando[ "P_IdVenta" ] = idVenta;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                        return new DetalleCesion( dr );
                }
            }
            return null;
        }


        /// <summary>
        /// Saves one detail line using the same save, re-read and commit sequence as Guardar.
        /// </summary>
        public static bool GuardarDetalle( DetalleCesion registro, DbConnection conexion = null, DbTransaction transaccion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.Guardar" );
            comando[ "P_Id" ]            = registro.Id;
            comando[ "P_IdCesion" ]      = registro.IdCesion;
            comando[ "P_IdOperacion" ]   = registro.Operacion;
            // Blank or whitespace values, here and for the promotion below, become DBNull. For
            // example, Sucursal "  " is stored as NULL, not as spaces.
            comando[ "P_IdSucursal" ]    = string.IsNullOrWhiteSpace( registro.Sucursal ) ? DBNull.Value : (object)registro.Sucursal;
            // A client id of 0 is sent as DBNull rather than as zero.
            comando[ "P_IdCliente" ]     = ( registro.IdCliente == 0 ) ? DBNull.Value : (object)registro.IdCliente;
            comando[ "P_CvePromocion" ]  = string.IsNullOrWhiteSpace( registro.Promocion ) ? DBNull.Value : (object)registro.Promocion;
            comando[ "P_Factura" ]       = registro.Factura;
            comando[ "P_PctIvaCapital" ] = registro.PorcentajeIVACapital;
            comando[ "P_PctIvaIntereses" ] = registro.PorcentajeIVAIntereses;
            comando[ "P_ImpCedido" ]     = registro.Cedido;
            comando[ "P_IvaDiferido" ] = registro.IVADiferido;
            comando[ "P_ImpDescuento" ]  = registro.Descuento;
            comando[ "P_ImpPagoTienda" ] = registro.PagoTienda;
            comando[ "P_ImpReserva" ]    = registro.Reserva;
            comando[ "P_ImpPagado" ]     = registro.Pagado;
            comando[ "P_ImpIntereses" ]  = registro.Intereses;
            // PrimerCredito is converted to its stored string code through LogicalHelper.
            comando[ "P_CvePrimerCredito" ] = LogicalHelper.ToString( registro.PrimerCredito );
            comando[ "P_CveStatus" ]     = StatusDranoToCesionHelper.ToString( registro.Status );
            comando[ "P_Usuario" ]       = registro.ModificadoPor;

            bool resultado = false;
            using( var tran = new TransactionWrapper( Globales.ConnectionString, conexion, transaccion ) )
            {
                // A returned id of 0 leaves resultado false and skips the ObtenerDetalle refresh,
                // but the transaction is still committed.
                registro.Id = comando.GetUInt( tran, "P_Id" );
                if ( registro.Id != 0 )
                    resultado = ObtenerDetalle( registro, tran.Connection );

                tran.Commit();
            }
            return resultado;
        }

        
        public static bool CancelarDetalle( uint id, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.Cancelar" );
            comando[ "P_Id" ]      = id;
            comando[ "P_Usuario" ] = idUsuario;

            return comando.TryCommit( Globales.ConnectionString, conexion, transaccion );
        }


        /// <summary>
        /// Passes idCredito as P_IdDranoTo along with the payment date and amount for detail id,
        /// and returns what TryCommit reports.
        /// </summary>
        public static bool AplicarPagoCapital( uint id, uint idCredito, DateTime fechaPago, decimal importe, uint idUsuario, DbConnection conexion = null, DbTransaction transaccion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToCesionesDeta.AplicarPagoCapital" );
            comando[ "P_Id" ]           = id;
            comando[ "P_IdDranoTo" ] = idCredito;
            comando[ "P_FechaPago" ]    = fechaPago;
            comando[ "P_Importe" ]      = importe;
            comando[ "P_Usuario" ]      = idUsuario;

            return comando.TryCommit( Globales.ConnectionString, conexion, transaccion );           
        }
    }
}
