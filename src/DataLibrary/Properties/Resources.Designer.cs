namespace Evlatia.DataLibrary.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evlatia.DataLibrary.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No se guardó la cesión.
        /// </summary>
        internal static string CesionNoGuardada {
            get {
                return ResourceManager.GetString("CesionNoGuardada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crédito cancelado.
        /// </summary>
        internal static string CreditoCancelado {
            get {
                return ResourceManager.GetString("CreditoCancelado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito está cancelado y no se puede enviar.
        /// </summary>
        internal static string CreditoCanceladoNoCarga {
            get {
                return ResourceManager.GetString("CreditoCanceladoNoCarga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito está cancelado y no se puede añadir.
        /// </summary>
        internal static string CreditoCanceladoNoContrarecibo {
            get {
                return ResourceManager.GetString("CreditoCanceladoNoContrarecibo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito está cancelado y no se puede aplicar.
        /// </summary>
        internal static string CreditoCanceladoNoSaldoAFavor {
            get {
                return ResourceManager.GetString("CreditoCanceladoNoSaldoAFavor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crédito cancelado por comprobante cancelado.
        /// </summary>
        internal static string CreditoCanceladoPorComprobanteCancelado {
            get {
                return ResourceManager.GetString("CreditoCanceladoPorComprobanteCancelado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito está en un contrarecibo y no se puede añadir de nuevo.
        /// </summary>
        internal static string CreditoConContrarecibo {
            get {
                return ResourceManager.GetString("CreditoConContrarecibo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito no está registrado.
        /// </summary>
        internal static string CreditoIdNoEncontrado {
            get {
                return ResourceManager.GetString("CreditoIdNoEncontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito no está en un contrarecibo.
        /// </summary>
        internal static string CreditoNoContrarecibo {
            get {
                return ResourceManager.GetString("CreditoNoContrarecibo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito solicitado no existe.
        /// </summary>
        internal static string CreditoNoEncontrado {
            get {
                return ResourceManager.GetString("CreditoNoEncontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito no está enviado y no se puede cancelar .
        /// </summary>
        internal static string CreditoNoEnviadoNoCarga {
            get {
                return ResourceManager.GetString("CreditoNoEnviadoNoCarga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito no se puede recibir.
        /// </summary>
        internal static string CreditoNoRecibir {
            get {
                return ResourceManager.GetString("CreditoNoRecibir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito  aún no está validado no se puede aplicar.
        /// </summary>
        internal static string CreditoNoValidadoNoSaldoAFavor {
            get {
                return ResourceManager.GetString("CreditoNoValidadoNoSaldoAFavor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crédito pagado con operación ({0}).
        /// </summary>
        internal static string CreditoPagadoConOperacion {
            get {
                return ResourceManager.GetString("CreditoPagadoConOperacion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El crédito está pagado y no se puede aplicar.
        /// </summary>
        internal static string CreditoPagadoNoSaldoAFavor {
            get {
                return ResourceManager.GetString("CreditoPagadoNoSaldoAFavor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crédito no tiene valor o ya fue aplicado en un saldo.
        /// </summary>
        internal static string DranoToSinSaldoNoSaldoAFavor {
            get {
                return ResourceManager.GetString("DranoToSinSaldoNoSaldoAFavor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falta el detalle de cesión para el crédito.
        /// </summary>
        internal static string DetalleCesionNoLocalizado {
            get {
                return ResourceManager.GetString("DetalleCesionNoLocalizado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El detalle del crédito está repetido.
        /// </summary>
        internal static string DetalleCesionRepetido {
            get {
                return ResourceManager.GetString("DetalleCesionRepetido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falta usar el detalle de facturas cesión.
        /// </summary>
        internal static string FaltaDetalleFacturasPorCesion {
            get {
                return ResourceManager.GetString("FaltaDetalleFacturasPorCesion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falta un nombre de caja para guardar el registro.
        /// </summary>
        internal static string FaltaNombreCaja {
            get {
                return ResourceManager.GetString("FaltaNombreCaja", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Falta la venta para el detalle de la aplicación de cesión.
        /// </summary>
        internal static string FaltaVentaDetalleCesionAplicar {
            get {
                return ResourceManager.GetString("FaltaVentaDetalleCesionAplicar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modificar privilegio no definidos en la cesión.
        /// </summary>
        internal static string ModificarCesionSinPrivilegios {
            get {
                return ResourceManager.GetString("ModificarCesionSinPrivilegios", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El número de documentos válidos de CFDI son diferentes al número de documentos de la aplicación de cesión.
        /// </summary>
        internal static string NumDocumentosValidosDiferenteCesionAplicar {
            get {
                return ResourceManager.GetString("NumDocumentosValidosDiferenteCesionAplicar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No se encontró el saldo a favor.
        /// </summary>
        internal static string SaldoAFavorNoEncontrado {
            get {
                return ResourceManager.GetString("SaldoAFavorNoEncontrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No se puede cancelar el crédito, está utilizado en un saldo a favor.
        /// </summary>
        internal static string SaldoAFavorUtilizado {
            get {
                return ResourceManager.GetString("SaldoAFavorUtilizado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El sobre ya está registrado.
        /// </summary>
        internal static string SobreArchivoRegistrado {
            get {
                return ResourceManager.GetString("SobreArchivoRegistrado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to La venta no es válida para el detalle de la aplicación de cesión.
        /// </summary>
        internal static string VentaNoValidaDetalleCesionAplicar {
            get {
                return ResourceManager.GetString("VentaNoValidaDetalleCesionAplicar", resourceCulture);
            }
        }
    }
}
