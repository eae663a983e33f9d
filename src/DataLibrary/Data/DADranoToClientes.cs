/*
 * Reads and saves client records linked to cessions, looked up by id, by request string, by
 * request and name, or by sale. Each method builds a named command with P_ parameters. As with the
 * cession data class, every method accepts an optional caller connection and, for writes, an
 * optional transaction, passed along with the configured connection string. Single-row lookups
 * return null or false when no row is found. The record-based Guardar stores the returned id and
 * re-reads the row before committing, while the argument-based overload only reports whether a
 * non-zero id came back.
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

    public class DADranoToClientes
    {
        /// <summary>
        /// Returns null when no row matches; only the first row is mapped.
        /// </summary>
        public static CesionCliente Obtener( uint id, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToClientes.ObtenerPorId" );
            comando[ "P_Id" ] = id;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                        return new CesionCliente( dr );
                }
            }
            return null;
        }

        /// <summary>
        /// Fills an existing entity from the row matching its Id. On false the entity is left
        /// unchanged.
        /// </summary>
        public static bool Obtener( CesionCliente registro, DbConnection conexion = null )
        {
            var id = registro.Id;
            var comando = CommandsHelper.GetCommand( "DranoToClientes.ObtenerPorId" );
            comando[ "P_Id" ] = id;

            using ( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                bool resultado = false;

                using ( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                    {
                        registro.Extract( dr );
                        resultado = true;
                    }
                }
                return resultado;
            }
        }

        /// <summary>
        /// Same single-row pattern, but keyed by the request string through the ObtenerPorCredito
        /// command.
        /// </summary>
        public static CesionCliente Obtener( string solicitud, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToClientes.ObtenerPorCredito" );
            comando[ "P_Solicitud" ] = solicitud;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                        return new CesionCliente( dr );
                }
            }
            return null;
        }


        /// <summary>
        /// Search returning a collection built from all reader rows. Both filter values are passed
        /// exactly as given, including null.
        /// </summary>
        public static CesionClientes Obtener( string solicitud, string nombre, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToClientes.Obtener" );
            comando[ "P_Solicitud" ] = solicitud;
            comando[ "P_Nombre" ] = nombre;

            using( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    return new CesionClientes( dr );
                }
            }
        }


        /// <summary>
        /// Returns the unsigned value that GetUInt reads from the command for the given request id.
        /// </summary>
        public static uint ObtenerVenta( uint idSolicitud, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToClientes.ObtenerVenta" );
            comando[ "P_IdSolicitud" ] = idSolicitud;

            return comando.GetUInt( Globales.ConnectionString, conexion );
        }


        /// <summary>
        /// Uses the DranoToClientesDacion command set rather than DranoToClientes, yet maps the row
        /// to the same CesionCliente type.
        /// </summary>
        public static CesionCliente ObtenerPorVenta( uint idVenta, DbConnection conexion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToClientesDacion.ObtenerPorVenta" );
            comando[ "P_IdVenta" ] = idVenta;

            using ( var con = new ConnectionWrapper( Globales.ConnectionString, conexion ) )
            {
                using ( var dr = SqlHelper.ExecuteReader( con, comando ) )
                {
                    if ( dr.Read() )
                        return new CesionCliente( dr );
                }
            }
            return null;
        }


        /// <summary>
        /// Saves from loose arguments with P_Id fixed at 0. Reports true when GetUIntWithCommit
        /// returns a non-zero id; no entity is built or refreshed.
        /// </summary>
        public static bool Guardar( uint idCliente, uint idVenta, uint idComprobante, string solicitud, string nombre,
                                    Logical cobrarRecargos, Logical cobrarComisiones, TipoDranoToCliente tipo, uint idUsuario,
                                    DbConnection conexion = null, DbTransaction transaccion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToClientes.Guardar" );
            comando[ "P_Id" ]            = 0;
            // Ids of 0 are sent as DBNull. For example, idVenta 0 is stored as NULL, while idVenta
            // 15 is stored as 15.
            comando[ "P_IdCliente" ]     = ( idCliente   > 0 ) ? (object)idCliente : DBNull.Value;
            comando[ "P_IdVenta" ]       = ( idVenta     > 0 ) ? (object)idVenta : DBNull.Value;
            comando[ "P_IdComprobante" ] = ( idComprobante > 0 ) ? (object)idComprobante : DBNull.Value;
            comando[ "P_Solicitud" ]     = solicitud;
            comando[ "P_Nombre" ]        = nombre;
            comando[ "P_CveRecargo" ]    = LogicalHelper.ToString( cobrarRecargos );
            comando[ "P_CveComision" ]   = LogicalHelper.ToString( cobrarComisiones );
            comando[ "P_CveTipo" ]       = TipoDranoToClienteHelper.ToString( tipo );
            comando[ "P_Usuario" ]       = idUsuario;

            return comando.GetUIntWithCommit( Globales.ConnectionString, "P_Id", conexion, transaccion ) != 0;
        }

        /// <summary>
        /// Sends a status value for a sale. The result is true whenever no exception escapes,
        /// because nothing from the command is checked.
        /// </summary>
        public static bool GuardarEstatusWebservice( uint idVenta, int estado, DbConnection conexion = null, DbTransaction transaccion = null )
        {
            var comando = CommandsHelper.GetCommand("DranoToClientes.GuardarEstatusweb");
            comando[ "P_Id" ] = 0;
            comando[ "P_IdVenta" ] = ( idVenta > 0 ) ? (object)idVenta : DBNull.Value;
            comando[ "P_estado" ] = estado;

            using ( var con = new TransactionWrapper( Globales.ConnectionString, conexion, transaccion ) )
            {
                // The reader is opened only so the command runs, and is disposed straight away
                // without reading any rows.
                using ( var dr = SqlHelper.ExecuteReader( con.Connection, comando ) )
                {
                }

                // Commit follows the reader's disposal, so the command has finished before its
                // work is committed.
                con.Commit();
            }

            return true;
        }

        /// <summary>
        /// Same field mapping as the argument overload, except that P_Id comes from registro.Id and
        /// the entity is refreshed afterwards.
        /// </summary>
        public static bool Guardar( CesionCliente registro, DbConnection conexion = null, DbTransaction transaccion = null )
        {
            var comando = CommandsHelper.GetCommand( "DranoToClientes.Guardar" );
            comando[ "P_Id" ]            = registro.Id;
            comando[ "P_IdCliente" ]     =  ( registro.IdCliente > 0 ) ? (object)registro.IdCliente : DBNull.Value;
            comando[ "P_IdVenta" ]       =  ( registro.IdVenta > 0 )   ? (object)registro.IdVenta : DBNull.Value;
            comando[ "P_IdComprobante" ] =  ( registro.IdComprobante > 0 ) ? (object)registro.IdComprobante : DBNull.Value;
            comando[ "P_Solicitud" ]     = registro.Solicitud;
            comando[ "P_Nombre" ]        = registro.Nombre;
            comando[ "P_CveRecargo" ]    = LogicalHelper.ToString( registro.CobrarRecargo );
            comando[ "P_CveComision" ]   = LogicalHelper.ToString( registro.CobrarComision );
            comando[ "P_CveTipo" ]       = TipoDranoToClienteHelper.ToString( registro.Tipo );
            comando[ "P_Usuario" ]       = registro.ModificadoPor;

            bool resultado = false;
            using( var tran = new TransactionWrapper( Globales.ConnectionString, conexion, transaccion ) )
            {
                // The id from P_Id is stored on registro. A value of 0 skips the re-read and
                // returns false, though Commit still runs. Otherwise the refresh reads through
                // tran.Connection before the commit.
                registro.Id = comando.GetUInt( tran, "P_Id" );
                if ( registro.Id != 0 )
                    resultado = Obtener( registro, tran.Connection );

                tran.Commit();
            }
            return resultado;
        }

    }
}
