-- Esquema de DranoTo para MariaDB: las tablas y un procedimiento por comando.
-- El procedimiento se llama como el comando con '.' cambiado por '_'; sus parámetros, como en el código (P_...).
-- Listas: un id 0, un nombre vacío o '0', los status 'T' (todos) y 'N' (ninguno) y la clave 'U' (indefinido) no filtran;
-- P_Registros 0 da todas las filas, si no, la página P_Pagina (la primera es la 1).
-- Claves de status: A activo, C cancelado. Créditos: V en validación, R recibido, E enviado, P pagado,
-- S pagado con saldo a favor, C cancelado. Contrarecibos: E enviado, C cancelado. Lógicos: S sí, N no.

-- Tablas que llena el sistema mayor.
CREATE TABLE Personal (
    Id INT UNSIGNED NOT NULL PRIMARY KEY,
    Nombre VARCHAR(100) NOT NULL
);

CREATE TABLE Comprobantes (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Serie VARCHAR(10) NOT NULL,
    Folio INT UNSIGNED NOT NULL,
    CveStatus CHAR(1) NOT NULL DEFAULT 'A',
    UNIQUE KEY (Serie, Folio)
);

-- Créditos de las ventas; Pagado es el importe por pagar.
CREATE TABLE DranoTo (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdVenta INT UNSIGNED NOT NULL UNIQUE,
    IdComprobante INT UNSIGNED NULL,
    IdSucursal INT UNSIGNED NOT NULL DEFAULT 0,
    IdPolitica INT UNSIGNED NOT NULL DEFAULT 0,
    Serie VARCHAR(10) NOT NULL,
    Folio INT UNSIGNED NOT NULL,
    CveStatus CHAR(1) NOT NULL DEFAULT 'V',
    Pagado DECIMAL(14,2) NOT NULL DEFAULT 0,
    CveArchivado CHAR(1) NOT NULL DEFAULT 'N',
    IdContrarecibo INT UNSIGNED NULL,
    CveDocumentoPagado CHAR(1) NOT NULL DEFAULT 'N',
    Usuario INT UNSIGNED NOT NULL DEFAULT 0,
    UNIQUE KEY (Serie, Folio)
);

-- Tablas de DranoTo.
CREATE TABLE DranoToLog (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdDranoTo INT UNSIGNED NOT NULL,
    CveStatus CHAR(1) NOT NULL,
    Observaciones VARCHAR(500) NULL,
    Usuario INT UNSIGNED NOT NULL,
    Fecha DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE DranoToContrarecibos (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdPolitica INT UNSIGNED NOT NULL,
    Fecha DATE NOT NULL,
    FechaPago DATE NOT NULL,
    Observaciones VARCHAR(500) NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

-- Registro del cliente de un crédito: una solicitud (o referencia de pago) es un solo registro.
CREATE TABLE DranoToClientes (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdCliente INT UNSIGNED NULL,
    IdVenta INT UNSIGNED NULL,
    IdComprobante INT UNSIGNED NULL,
    Solicitud VARCHAR(30) NOT NULL UNIQUE,
    Nombre VARCHAR(150) NULL,
    CveRecargo CHAR(1) NOT NULL,
    CveComision CHAR(1) NOT NULL,
    CveTipo CHAR(1) NOT NULL,
    EstadoWeb INT NULL,
    Usuario INT UNSIGNED NOT NULL
);

CREATE TABLE DranoToCesiones (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FechaCompra DATE NOT NULL,
    FechaProgramada DATE NOT NULL,
    FechaPago DATE NOT NULL,
    Operacion VARCHAR(30) NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

CREATE TABLE DranoToCesionesDeta (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdCesion INT UNSIGNED NOT NULL,
    IdOperacion VARCHAR(30) NULL,
    IdSucursal VARCHAR(30) NULL,
    IdCliente INT UNSIGNED NULL,
    CvePromocion VARCHAR(30) NULL,
    Factura VARCHAR(30) NULL,
    PctIvaCapital DECIMAL(7,4) NOT NULL,
    PctIvaIntereses DECIMAL(7,4) NOT NULL,
    ImpCedido DECIMAL(14,2) NOT NULL,
    IvaDiferido DECIMAL(14,2) NOT NULL,
    ImpDescuento DECIMAL(14,2) NOT NULL,
    ImpPagoTienda DECIMAL(14,2) NOT NULL,
    ImpReserva DECIMAL(14,2) NOT NULL,
    ImpPagado DECIMAL(14,2) NOT NULL,
    ImpIntereses DECIMAL(14,2) NOT NULL,
    CvePrimerCredito CHAR(1) NOT NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

-- Pagos de los créditos. CveOrigen: D detalle de cesión, S saldo a favor.
-- CveStatusCredito guarda el status que tenía el crédito cuando el pago lo liquidó.
CREATE TABLE DranoToPagos (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdDranoTo INT UNSIGNED NOT NULL,
    CveOrigen CHAR(1) NOT NULL,
    IdOrigen INT UNSIGNED NOT NULL,
    Fecha DATE NOT NULL,
    Importe DECIMAL(14,2) NOT NULL,
    CveStatus CHAR(1) NOT NULL DEFAULT 'A',
    CveStatusCredito CHAR(1) NULL,
    Usuario INT UNSIGNED NOT NULL
);

-- Saldos a favor. CveOrigen: C crédito. Status: P pendiente, D disponible, C cancelado.
CREATE TABLE DranoToSaldosAFavor (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CveOrigen CHAR(1) NOT NULL,
    IdOrigen INT UNSIGNED NOT NULL,
    Fecha DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    Importe DECIMAL(14,2) NOT NULL,
    Saldo DECIMAL(14,2) NOT NULL,
    Observaciones VARCHAR(500) NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

CREATE TABLE DranoToAlmacenes (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Nombre VARCHAR(100) NOT NULL,
    MaxAnaqueles INT UNSIGNED NOT NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

CREATE TABLE DranoToAnaqueles (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdAlmacen INT UNSIGNED NOT NULL,
    Nombre VARCHAR(100) NOT NULL,
    MaxCajas INT UNSIGNED NOT NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

CREATE TABLE DranoToCajas (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdAnaquel INT UNSIGNED NOT NULL,
    Nombre VARCHAR(100) NOT NULL,
    MaxSobres INT UNSIGNED NOT NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

CREATE TABLE DranoToSobres (
    Id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    IdCaja INT UNSIGNED NOT NULL,
    Nombre VARCHAR(100) NOT NULL,
    MaxDoctos INT UNSIGNED NOT NULL,
    CveStatus CHAR(1) NOT NULL,
    Usuario INT UNSIGNED NOT NULL
);

-- Un crédito está a lo más en un sobre.
CREATE TABLE DranoToSobresDoctos (
    IdDranoTo INT UNSIGNED NOT NULL PRIMARY KEY,
    IdSobre INT UNSIGNED NOT NULL,
    Usuario INT UNSIGNED NOT NULL,
    FOREIGN KEY (IdDranoTo) REFERENCES DranoTo (Id),
    FOREIGN KEY (IdSobre) REFERENCES DranoToSobres (Id)
);

-- Detalles de cesión con la referencia y el nombre de su cliente.
CREATE VIEW DranoToCesionesDetalles AS
SELECT d.*, c.Solicitud AS Referencia, c.Nombre AS NombreCliente
FROM DranoToCesionesDeta d LEFT JOIN DranoToClientes c ON c.Id = d.IdCliente;

DELIMITER //

-- Falla con el mensaje indicado cuando no se cumple la condición.
CREATE PROCEDURE DranoToRequerir(IN P_Condicion BOOL, IN P_Mensaje VARCHAR(128))
BEGIN
    IF NOT P_Condicion THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = P_Mensaje;
    END IF;
END//

CREATE PROCEDURE Personal_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM Personal WHERE Id = P_Id//

CREATE PROCEDURE Comprobantes_Cancelado(IN P_Serie VARCHAR(10), IN P_Folio INT UNSIGNED)
SELECT EXISTS (SELECT 1 FROM Comprobantes WHERE Serie = P_Serie AND Folio = P_Folio AND CveStatus = 'C')//

-- Créditos.
CREATE PROCEDURE DranoTo_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoTo WHERE Id = P_Id//

CREATE PROCEDURE DranoTo_ObtenerPorVenta(IN P_IdVenta INT UNSIGNED)
SELECT * FROM DranoTo WHERE IdVenta = P_IdVenta//

CREATE PROCEDURE DranoTo_ObtenerPorFactura(IN P_Serie VARCHAR(10), IN P_Folio INT UNSIGNED)
SELECT * FROM DranoTo WHERE Serie = P_Serie AND Folio = P_Folio//

-- P_CveArchivado 'N' deja fuera los créditos archivados; 'S' los incluye.
CREATE PROCEDURE DranoTo_Obtener(IN P_IdSucursal INT UNSIGNED, IN P_IdPolitica INT UNSIGNED, IN P_CveArchivado CHAR(1), IN P_CveStatus VARCHAR(20), IN P_Pagina INT UNSIGNED, IN P_Registros INT UNSIGNED)
BEGIN
    DECLARE v_Desde BIGINT UNSIGNED DEFAULT (GREATEST(P_Pagina, 1) - 1) * P_Registros;
    DECLARE v_Filas BIGINT UNSIGNED DEFAULT IF(P_Registros = 0, ~0, P_Registros);
    SELECT * FROM DranoTo
    WHERE (P_IdSucursal = 0 OR IdSucursal = P_IdSucursal)
        AND (P_IdPolitica = 0 OR IdPolitica = P_IdPolitica)
        AND (P_CveArchivado <> 'N' OR CveArchivado = 'N')
        AND (P_CveStatus = '' OR FIND_IN_SET(CveStatus, P_CveStatus))
    ORDER BY Id LIMIT v_Desde, v_Filas;
END//

CREATE PROCEDURE DranoTo_ObtenerPorContrarecibo(IN P_IdContrarecibo INT UNSIGNED)
SELECT * FROM DranoTo WHERE IdContrarecibo = P_IdContrarecibo ORDER BY Id//

CREATE PROCEDURE DranoTo_ObtenerLog(IN P_IdCredito INT UNSIGNED)
SELECT * FROM DranoToLog WHERE IdDranoTo = P_IdCredito ORDER BY Id//

-- Cambia el status del crédito y registra el cambio en su log.
CREATE PROCEDURE DranoToRegistrarStatus(IN P_Id INT UNSIGNED, IN P_CveStatus CHAR(1), IN P_Observaciones VARCHAR(500), IN P_Usuario INT UNSIGNED)
BEGIN
    UPDATE DranoTo SET CveStatus = P_CveStatus, Usuario = P_Usuario WHERE Id = P_Id;
    INSERT INTO DranoToLog (IdDranoTo, CveStatus, Observaciones, Usuario) VALUES (P_Id, P_CveStatus, P_Observaciones, P_Usuario);
END//

CREATE PROCEDURE DranoTo_CambiarEstatus(IN P_IdVenta INT UNSIGNED, IN P_CveStatus CHAR(1), IN P_Observaciones VARCHAR(500), IN P_Usuario INT UNSIGNED)
BEGIN
    DECLARE v_Id INT UNSIGNED DEFAULT (SELECT Id FROM DranoTo WHERE IdVenta = P_IdVenta);
    CALL DranoToRequerir(v_Id IS NOT NULL, 'El crédito no existe');
    CALL DranoToRegistrarStatus(v_Id, P_CveStatus, P_Observaciones, P_Usuario);
END//

CREATE PROCEDURE DranoTo_AsignarContrarecibo(IN P_Id INT UNSIGNED, IN P_IdContrarecibo INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoTo WHERE Id = P_Id), 'El crédito no existe');
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToContrarecibos WHERE Id = P_IdContrarecibo), 'El contrarecibo no existe');
    UPDATE DranoTo SET IdContrarecibo = P_IdContrarecibo, CveDocumentoPagado = 'N' WHERE Id = P_Id;
    CALL DranoToRegistrarStatus(P_Id, 'E', NULL, P_Usuario);
END//

CREATE PROCEDURE DranoTo_EliminarContrarecibo(IN P_Id INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoTo WHERE Id = P_Id), 'El crédito no existe');
    UPDATE DranoTo SET IdContrarecibo = NULL, Usuario = P_Usuario WHERE Id = P_Id;
END//

-- Contrarecibos.
CREATE PROCEDURE DranoToContrarecibo_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToContrarecibos WHERE Id = P_Id//

CREATE PROCEDURE DranoToContrarecibo_ObtenerPorVenta(IN P_IdVenta INT UNSIGNED)
SELECT c.* FROM DranoToContrarecibos c JOIN DranoTo t ON t.IdContrarecibo = c.Id WHERE t.IdVenta = P_IdVenta//

CREATE PROCEDURE DranoToContrarecibo_Obtener(IN P_IdPolitica INT UNSIGNED, IN P_FechaInicial DATETIME, IN P_FechaFinal DATETIME, IN P_CveStatus CHAR(1))
SELECT * FROM DranoToContrarecibos
WHERE (P_IdPolitica = 0 OR IdPolitica = P_IdPolitica) AND Fecha BETWEEN DATE(P_FechaInicial) AND DATE(P_FechaFinal) AND CveStatus = P_CveStatus
ORDER BY Id//

-- Contrarecibos con algún documento sin pagar.
CREATE PROCEDURE DranoToContrarecibo_ObtenerPendientes(IN P_IdPolitica INT UNSIGNED, IN P_FechaInicial DATETIME, IN P_FechaFinal DATETIME)
SELECT * FROM DranoToContrarecibos c
WHERE (P_IdPolitica = 0 OR IdPolitica = P_IdPolitica) AND Fecha BETWEEN DATE(P_FechaInicial) AND DATE(P_FechaFinal)
    AND EXISTS (SELECT 1 FROM DranoTo t WHERE t.IdContrarecibo = c.Id AND t.CveDocumentoPagado = 'N')
ORDER BY Id//

CREATE PROCEDURE DranoToContrarecibo_Guardar(INOUT P_Id INT UNSIGNED, IN P_IdPolitica INT UNSIGNED, IN P_Fecha DATETIME, IN P_FechaPago DATETIME, IN P_Observaciones VARCHAR(500), IN P_CveStatus CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToContrarecibos (IdPolitica, Fecha, FechaPago, Observaciones, CveStatus, Usuario) VALUES (P_IdPolitica, P_Fecha, P_FechaPago, P_Observaciones, P_CveStatus, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToContrarecibos SET IdPolitica = P_IdPolitica, Fecha = P_Fecha, FechaPago = P_FechaPago, Observaciones = P_Observaciones, CveStatus = P_CveStatus, Usuario = P_Usuario WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToContrarecibo_MarcarDocumentoPagado(IN P_IdVenta INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoTo WHERE IdVenta = P_IdVenta AND IdContrarecibo IS NOT NULL), 'El crédito no está en un contrarecibo');
    UPDATE DranoTo SET CveDocumentoPagado = 'S' WHERE IdVenta = P_IdVenta;
END//

-- Clientes de los créditos.
CREATE PROCEDURE DranoToClientes_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToClientes WHERE Id = P_Id//

CREATE PROCEDURE DranoToClientes_ObtenerPorCredito(IN P_Solicitud VARCHAR(30))
SELECT * FROM DranoToClientes WHERE Solicitud = P_Solicitud//

CREATE PROCEDURE DranoToClientes_Obtener(IN P_Solicitud VARCHAR(30), IN P_Nombre VARCHAR(150))
SELECT * FROM DranoToClientes
WHERE (IFNULL(P_Solicitud, '') IN ('', '0') OR Solicitud LIKE CONCAT('%', P_Solicitud, '%'))
    AND (IFNULL(P_Nombre, '') IN ('', '0') OR Nombre LIKE CONCAT('%', P_Nombre, '%'))
ORDER BY Id//

CREATE PROCEDURE DranoToClientes_ObtenerVenta(IN P_IdSolicitud INT UNSIGNED)
SELECT IdVenta FROM DranoToClientes WHERE Id = P_IdSolicitud//

CREATE PROCEDURE DranoToClientesDacion_ObtenerPorVenta(IN P_IdVenta INT UNSIGNED)
SELECT * FROM DranoToClientes WHERE IdVenta = P_IdVenta ORDER BY Id LIMIT 1//

-- El prospecto es el IdCliente del registro del cliente.
CREATE PROCEDURE DranoToClientes_ObtenerPorIdprospecto(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToClientes WHERE IdCliente = P_Id ORDER BY Id LIMIT 1//

CREATE PROCEDURE DranoToClientes_ObtenerPorIdprospectohistorico(IN P_Id INT UNSIGNED)
SELECT c.IdCliente, COUNT(*) AS Creditos, SUM(t.Pagado) AS Importe
FROM DranoToClientes c JOIN DranoTo t ON t.IdVenta = c.IdVenta
WHERE c.IdCliente = P_Id GROUP BY c.IdCliente//

-- Con P_Id 0, una solicitud ya registrada se actualiza; los ids nulos conservan los que tenía.
CREATE PROCEDURE DranoToClientes_Guardar(INOUT P_Id INT UNSIGNED, IN P_IdCliente INT UNSIGNED, IN P_IdVenta INT UNSIGNED, IN P_IdComprobante INT UNSIGNED,
    IN P_Solicitud VARCHAR(30), IN P_Nombre VARCHAR(150), IN P_CveRecargo CHAR(1), IN P_CveComision CHAR(1), IN P_CveTipo CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        SET P_Id = IFNULL((SELECT Id FROM DranoToClientes WHERE Solicitud = P_Solicitud), 0);
    END IF;
    IF P_Id = 0 THEN
        INSERT INTO DranoToClientes (IdCliente, IdVenta, IdComprobante, Solicitud, Nombre, CveRecargo, CveComision, CveTipo, Usuario)
        VALUES (P_IdCliente, P_IdVenta, P_IdComprobante, P_Solicitud, P_Nombre, P_CveRecargo, P_CveComision, P_CveTipo, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToClientes SET IdCliente = IFNULL(P_IdCliente, IdCliente), IdVenta = IFNULL(P_IdVenta, IdVenta), IdComprobante = IFNULL(P_IdComprobante, IdComprobante),
            Solicitud = P_Solicitud, Nombre = P_Nombre, CveRecargo = P_CveRecargo, CveComision = P_CveComision, CveTipo = P_CveTipo, Usuario = P_Usuario
        WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToClientes_GuardarEstatusweb(IN P_Id INT UNSIGNED, IN P_IdVenta INT UNSIGNED, IN P_estado INT)
UPDATE DranoToClientes SET EstadoWeb = P_estado WHERE IdVenta = P_IdVenta//

-- Pagos: lo que queda por pagar de un crédito es su importe menos los pagos vigentes.
CREATE FUNCTION DranoToSaldo(P_IdDranoTo INT UNSIGNED) RETURNS DECIMAL(14,2) READS SQL DATA
RETURN (SELECT Pagado FROM DranoTo WHERE Id = P_IdDranoTo)
    - (SELECT IFNULL(SUM(Importe), 0) FROM DranoToPagos WHERE IdDranoTo = P_IdDranoTo AND CveStatus = 'A')//

CREATE PROCEDURE DranoToPagos_ObtenerSaldo(IN P_IdDranoTo INT UNSIGNED)
SELECT DranoToSaldo(P_IdDranoTo)//

-- Registra un pago del crédito; el crédito sin saldo por pagar pasa al status indicado.
CREATE PROCEDURE DranoToRegistrarPago(IN P_IdDranoTo INT UNSIGNED, IN P_CveOrigen CHAR(1), IN P_IdOrigen INT UNSIGNED, IN P_Fecha DATETIME,
    IN P_Importe DECIMAL(14,2), IN P_CveStatusPagado CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    DECLARE v_CveStatus CHAR(1) DEFAULT (SELECT CveStatus FROM DranoTo WHERE Id = P_IdDranoTo);
    CALL DranoToRequerir(v_CveStatus IS NOT NULL, 'El crédito no existe');
    INSERT INTO DranoToPagos (IdDranoTo, CveOrigen, IdOrigen, Fecha, Importe, Usuario) VALUES (P_IdDranoTo, P_CveOrigen, P_IdOrigen, P_Fecha, P_Importe, P_Usuario);
    IF DranoToSaldo(P_IdDranoTo) <= 0 THEN
        UPDATE DranoToPagos SET CveStatusCredito = v_CveStatus WHERE Id = LAST_INSERT_ID();
        CALL DranoToRegistrarStatus(P_IdDranoTo, P_CveStatusPagado, NULL, P_Usuario);
    END IF;
END//

CREATE PROCEDURE DranoTo_AjustarImporte(IN P_Id INT UNSIGNED, IN P_Importe DECIMAL(14,2), IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoTo WHERE Id = P_Id), 'El crédito no existe');
    UPDATE DranoTo SET Pagado = P_Importe, Usuario = P_Usuario WHERE Id = P_Id;
END//

-- Cesiones; la fecha de una cesión es su fecha de compra.
CREATE PROCEDURE DranoToCesiones_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToCesiones WHERE Id = P_Id//

CREATE PROCEDURE DranoToCesiones_Obtener(IN P_Id INT UNSIGNED, IN P_FechaInicial DATETIME, IN P_FechaFinal DATETIME, IN P_Pagina INT UNSIGNED, IN P_Registros INT UNSIGNED)
BEGIN
    DECLARE v_Desde BIGINT UNSIGNED DEFAULT (GREATEST(P_Pagina, 1) - 1) * P_Registros;
    DECLARE v_Filas BIGINT UNSIGNED DEFAULT IF(P_Registros = 0, ~0, P_Registros);
    SELECT * FROM DranoToCesiones
    WHERE (P_Id = 0 OR Id = P_Id) AND FechaCompra BETWEEN DATE(P_FechaInicial) AND DATE(P_FechaFinal)
    ORDER BY Id LIMIT v_Desde, v_Filas;
END//

CREATE PROCEDURE DranoToCesiones_Guardar(INOUT P_Id INT UNSIGNED, IN P_FechaCompra DATETIME, IN P_FechaProgramada DATETIME, IN P_FechaPago DATETIME,
    IN P_Operacion VARCHAR(30), IN P_CveStatus CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToCesiones (FechaCompra, FechaProgramada, FechaPago, Operacion, CveStatus, Usuario)
        VALUES (P_FechaCompra, P_FechaProgramada, P_FechaPago, P_Operacion, P_CveStatus, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToCesiones SET FechaCompra = P_FechaCompra, FechaProgramada = P_FechaProgramada, FechaPago = P_FechaPago,
            Operacion = P_Operacion, CveStatus = P_CveStatus, Usuario = P_Usuario
        WHERE Id = P_Id;
    END IF;
END//

-- Cancela la cesión con sus detalles.
CREATE PROCEDURE DranoToCesiones_Cancelar(IN P_Id INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToCesiones WHERE Id = P_Id), 'La cesión no existe');
    UPDATE DranoToCesiones SET CveStatus = 'C', Usuario = P_Usuario WHERE Id = P_Id;
    UPDATE DranoToCesionesDeta SET CveStatus = 'C', Usuario = P_Usuario WHERE IdCesion = P_Id;
END//

-- Detalles de cesión. Status: A cargada, I inválida, C cancelada.
CREATE PROCEDURE DranoToCesionesDeta_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToCesionesDetalles WHERE Id = P_Id//

CREATE PROCEDURE DranoToCesionesDeta_ObtenerPorCesion(IN P_IdCesion INT UNSIGNED)
SELECT * FROM DranoToCesionesDetalles WHERE IdCesion = P_IdCesion ORDER BY Id//

CREATE PROCEDURE DranoToCesionesDeta_ObtenerPorOperacion(IN P_IdOperacion VARCHAR(30))
SELECT * FROM DranoToCesionesDetalles WHERE IdOperacion = P_IdOperacion ORDER BY Id//

CREATE PROCEDURE DranoToCesionesDeta_ObtenerPorFactura(IN P_Factura VARCHAR(30))
SELECT * FROM DranoToCesionesDetalles WHERE Factura = P_Factura AND CveStatus = 'A' ORDER BY Id DESC LIMIT 1//

-- El detalle cuyo pago vigente está en el crédito de la venta.
CREATE PROCEDURE DranoToCesionesDeta_ObtenerPorVenta(IN P_IdVenta INT UNSIGNED)
SELECT d.* FROM DranoToCesionesDetalles d
    JOIN DranoToPagos p ON p.CveOrigen = 'D' AND p.IdOrigen = d.Id AND p.CveStatus = 'A'
    JOIN DranoTo t ON t.Id = p.IdDranoTo
WHERE t.IdVenta = P_IdVenta ORDER BY p.Id DESC LIMIT 1//

CREATE PROCEDURE DranoToCesionesDeta_Guardar(INOUT P_Id INT UNSIGNED, IN P_IdCesion INT UNSIGNED, IN P_IdOperacion VARCHAR(30), IN P_IdSucursal VARCHAR(30),
    IN P_IdCliente INT UNSIGNED, IN P_CvePromocion VARCHAR(30), IN P_Factura VARCHAR(30), IN P_PctIvaCapital DECIMAL(7,4), IN P_PctIvaIntereses DECIMAL(7,4),
    IN P_ImpCedido DECIMAL(14,2), IN P_IvaDiferido DECIMAL(14,2), IN P_ImpDescuento DECIMAL(14,2), IN P_ImpPagoTienda DECIMAL(14,2), IN P_ImpReserva DECIMAL(14,2),
    IN P_ImpPagado DECIMAL(14,2), IN P_ImpIntereses DECIMAL(14,2), IN P_CvePrimerCredito CHAR(1), IN P_CveStatus CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToCesionesDeta (IdCesion, IdOperacion, IdSucursal, IdCliente, CvePromocion, Factura, PctIvaCapital, PctIvaIntereses, ImpCedido, IvaDiferido,
            ImpDescuento, ImpPagoTienda, ImpReserva, ImpPagado, ImpIntereses, CvePrimerCredito, CveStatus, Usuario)
        VALUES (P_IdCesion, P_IdOperacion, P_IdSucursal, P_IdCliente, P_CvePromocion, P_Factura, P_PctIvaCapital, P_PctIvaIntereses, P_ImpCedido, P_IvaDiferido,
            P_ImpDescuento, P_ImpPagoTienda, P_ImpReserva, P_ImpPagado, P_ImpIntereses, P_CvePrimerCredito, P_CveStatus, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToCesionesDeta SET IdCesion = P_IdCesion, IdOperacion = P_IdOperacion, IdSucursal = P_IdSucursal, IdCliente = P_IdCliente,
            CvePromocion = P_CvePromocion, Factura = P_Factura, PctIvaCapital = P_PctIvaCapital, PctIvaIntereses = P_PctIvaIntereses, ImpCedido = P_ImpCedido,
            IvaDiferido = P_IvaDiferido, ImpDescuento = P_ImpDescuento, ImpPagoTienda = P_ImpPagoTienda, ImpReserva = P_ImpReserva, ImpPagado = P_ImpPagado,
            ImpIntereses = P_ImpIntereses, CvePrimerCredito = P_CvePrimerCredito, CveStatus = P_CveStatus, Usuario = P_Usuario
        WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToCesionesDeta_Cancelar(IN P_Id INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToCesionesDeta WHERE Id = P_Id), 'El detalle de la cesión no existe');
    UPDATE DranoToCesionesDeta SET CveStatus = 'C', Usuario = P_Usuario WHERE Id = P_Id;
END//

-- Paga el crédito con el detalle; el crédito sin saldo por pagar queda pagado.
CREATE PROCEDURE DranoToCesionesDeta_AplicarPagoCapital(IN P_Id INT UNSIGNED, IN P_IdDranoTo INT UNSIGNED, IN P_FechaPago DATETIME, IN P_Importe DECIMAL(14,2), IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToCesionesDeta WHERE Id = P_Id), 'El detalle de la cesión no existe');
    CALL DranoToRegistrarPago(P_IdDranoTo, 'D', P_Id, P_FechaPago, P_Importe, 'P', P_Usuario);
END//

-- Archivo: almacenes.
CREATE PROCEDURE DranoToAlmacenes_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToAlmacenes WHERE Id = P_Id//

CREATE PROCEDURE DranoToAlmacenes_Obtener(IN P_Nombre VARCHAR(100), IN P_CveStatus CHAR(1), IN P_Pagina INT UNSIGNED, IN P_Registros INT UNSIGNED)
BEGIN
    DECLARE v_Desde BIGINT UNSIGNED DEFAULT (GREATEST(P_Pagina, 1) - 1) * P_Registros;
    DECLARE v_Filas BIGINT UNSIGNED DEFAULT IF(P_Registros = 0, ~0, P_Registros);
    SELECT * FROM DranoToAlmacenes
    WHERE (IFNULL(P_Nombre, '') IN ('', '0') OR Nombre LIKE CONCAT('%', P_Nombre, '%'))
        AND (P_CveStatus IN ('T', 'N') OR CveStatus = P_CveStatus)
    ORDER BY Id LIMIT v_Desde, v_Filas;
END//

CREATE PROCEDURE DranoToAlmacenes_Guardar(INOUT P_Id INT UNSIGNED, IN P_Nombre VARCHAR(100), IN P_MaxAnaqueles INT UNSIGNED, IN P_CveStatus CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToAlmacenes (Nombre, MaxAnaqueles, CveStatus, Usuario) VALUES (P_Nombre, P_MaxAnaqueles, P_CveStatus, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToAlmacenes SET Nombre = P_Nombre, MaxAnaqueles = P_MaxAnaqueles, CveStatus = P_CveStatus, Usuario = P_Usuario WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToAlmacenes_Cancelar(IN P_Id INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToAlmacenes WHERE Id = P_Id), 'El almacén no existe');
    UPDATE DranoToAlmacenes SET CveStatus = 'C', Usuario = P_Usuario WHERE Id = P_Id;
END//

-- Archivo: anaqueles.
CREATE PROCEDURE DranoToAnaqueles_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToAnaqueles WHERE Id = P_Id//

CREATE PROCEDURE DranoToAnaqueles_Obtener(IN P_IdAlmacen INT UNSIGNED, IN P_Nombre VARCHAR(100), IN P_CveStatus CHAR(1), IN P_Pagina INT UNSIGNED, IN P_Registros INT UNSIGNED)
BEGIN
    DECLARE v_Desde BIGINT UNSIGNED DEFAULT (GREATEST(P_Pagina, 1) - 1) * P_Registros;
    DECLARE v_Filas BIGINT UNSIGNED DEFAULT IF(P_Registros = 0, ~0, P_Registros);
    SELECT * FROM DranoToAnaqueles
    WHERE (P_IdAlmacen = 0 OR IdAlmacen = P_IdAlmacen)
        AND (IFNULL(P_Nombre, '') IN ('', '0') OR Nombre LIKE CONCAT('%', P_Nombre, '%'))
        AND (P_CveStatus IN ('T', 'N') OR CveStatus = P_CveStatus)
    ORDER BY Id LIMIT v_Desde, v_Filas;
END//

CREATE PROCEDURE DranoToAnaqueles_Guardar(INOUT P_Id INT UNSIGNED, IN P_IdAlmacen INT UNSIGNED, IN P_Nombre VARCHAR(100), IN P_MaxCajas INT UNSIGNED, IN P_CveStatus CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToAnaqueles (IdAlmacen, Nombre, MaxCajas, CveStatus, Usuario) VALUES (P_IdAlmacen, P_Nombre, P_MaxCajas, P_CveStatus, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToAnaqueles SET IdAlmacen = P_IdAlmacen, Nombre = P_Nombre, MaxCajas = P_MaxCajas, CveStatus = P_CveStatus, Usuario = P_Usuario WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToAnaqueles_Cancelar(IN P_Id INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToAnaqueles WHERE Id = P_Id), 'El anaquel no existe');
    UPDATE DranoToAnaqueles SET CveStatus = 'C', Usuario = P_Usuario WHERE Id = P_Id;
END//

-- Archivo: cajas.
CREATE PROCEDURE DranoToCajas_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToCajas WHERE Id = P_Id//

CREATE PROCEDURE DranoToCajas_Obtener(IN P_IdAnaquel INT UNSIGNED, IN P_Nombre VARCHAR(100), IN P_CveStatus CHAR(1), IN P_Pagina INT UNSIGNED, IN P_Registros INT UNSIGNED)
BEGIN
    DECLARE v_Desde BIGINT UNSIGNED DEFAULT (GREATEST(P_Pagina, 1) - 1) * P_Registros;
    DECLARE v_Filas BIGINT UNSIGNED DEFAULT IF(P_Registros = 0, ~0, P_Registros);
    SELECT * FROM DranoToCajas
    WHERE (P_IdAnaquel = 0 OR IdAnaquel = P_IdAnaquel)
        AND (IFNULL(P_Nombre, '') IN ('', '0') OR Nombre LIKE CONCAT('%', P_Nombre, '%'))
        AND (P_CveStatus IN ('T', 'N') OR CveStatus = P_CveStatus)
    ORDER BY Id LIMIT v_Desde, v_Filas;
END//

CREATE PROCEDURE DranoToCajas_Guardar(INOUT P_Id INT UNSIGNED, IN P_IdAnaquel INT UNSIGNED, IN P_Nombre VARCHAR(100), IN P_MaxSobres INT UNSIGNED, IN P_CveStatus CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToCajas (IdAnaquel, Nombre, MaxSobres, CveStatus, Usuario) VALUES (P_IdAnaquel, P_Nombre, P_MaxSobres, P_CveStatus, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToCajas SET IdAnaquel = P_IdAnaquel, Nombre = P_Nombre, MaxSobres = P_MaxSobres, CveStatus = P_CveStatus, Usuario = P_Usuario WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToCajas_Cancelar(IN P_Id INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToCajas WHERE Id = P_Id), 'La caja no existe');
    UPDATE DranoToCajas SET CveStatus = 'C', Usuario = P_Usuario WHERE Id = P_Id;
END//

-- Archivo: sobres y los créditos que guardan.
CREATE PROCEDURE DranoToSobres_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToSobres WHERE Id = P_Id//

CREATE PROCEDURE DranoToSobres_ObtenerPorNombre(IN P_IdCaja INT UNSIGNED, IN P_Nombre VARCHAR(100))
SELECT * FROM DranoToSobres WHERE IdCaja = P_IdCaja AND Nombre = P_Nombre//

CREATE PROCEDURE DranoToSobres_ObtenerPorDocumento(IN P_IdCredito INT UNSIGNED)
SELECT s.* FROM DranoToSobres s JOIN DranoToSobresDoctos d ON d.IdSobre = s.Id WHERE d.IdDranoTo = P_IdCredito//

CREATE PROCEDURE DranoToSobres_ObtenerDocumentos(IN P_IdSobre INT UNSIGNED)
SELECT t.* FROM DranoTo t JOIN DranoToSobresDoctos d ON d.IdDranoTo = t.Id WHERE d.IdSobre = P_IdSobre ORDER BY t.Id//

CREATE PROCEDURE DranoToSobres_Obtener(IN P_IdCaja INT UNSIGNED, IN P_Nombre VARCHAR(100), IN P_CveStatus CHAR(1), IN P_Pagina INT UNSIGNED, IN P_Registros INT UNSIGNED)
BEGIN
    DECLARE v_Desde BIGINT UNSIGNED DEFAULT (GREATEST(P_Pagina, 1) - 1) * P_Registros;
    DECLARE v_Filas BIGINT UNSIGNED DEFAULT IF(P_Registros = 0, ~0, P_Registros);
    SELECT * FROM DranoToSobres
    WHERE (P_IdCaja = 0 OR IdCaja = P_IdCaja)
        AND (IFNULL(P_Nombre, '') IN ('', '0') OR Nombre LIKE CONCAT('%', P_Nombre, '%'))
        AND (P_CveStatus IN ('T', 'N') OR CveStatus = P_CveStatus)
    ORDER BY Id LIMIT v_Desde, v_Filas;
END//

CREATE PROCEDURE DranoToSobres_Guardar(INOUT P_Id INT UNSIGNED, IN P_IdCaja INT UNSIGNED, IN P_Nombre VARCHAR(100), IN P_MaxDoctos INT UNSIGNED, IN P_CveStatus CHAR(1), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToSobres (IdCaja, Nombre, MaxDoctos, CveStatus, Usuario) VALUES (P_IdCaja, P_Nombre, P_MaxDoctos, P_CveStatus, P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToSobres SET IdCaja = P_IdCaja, Nombre = P_Nombre, MaxDoctos = P_MaxDoctos, CveStatus = P_CveStatus, Usuario = P_Usuario WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToSobres_Cancelar(IN P_Id INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToSobres WHERE Id = P_Id), 'El sobre no existe');
    UPDATE DranoToSobres SET CveStatus = 'C', Usuario = P_Usuario WHERE Id = P_Id;
END//

CREATE PROCEDURE DranoToSobres_AgregarDocumento(IN P_IdSobre INT UNSIGNED, IN P_IdCredito INT UNSIGNED, IN P_Usuario INT UNSIGNED)
INSERT INTO DranoToSobresDoctos (IdDranoTo, IdSobre, Usuario) VALUES (P_IdCredito, P_IdSobre, P_Usuario)//

CREATE PROCEDURE DranoToSobres_EliminarDocumento(IN P_IdSobre INT UNSIGNED, IN P_IdCredito INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToSobresDoctos WHERE IdSobre = P_IdSobre AND IdDranoTo = P_IdCredito), 'El crédito no está en el sobre');
    DELETE FROM DranoToSobresDoctos WHERE IdSobre = P_IdSobre AND IdDranoTo = P_IdCredito;
END//

-- Saldos a favor. Un saldo de un crédito tiene por razón social el nombre del cliente del crédito.
CREATE PROCEDURE DranoToSaldosAFavor_ObtenerPorId(IN P_Id INT UNSIGNED)
SELECT * FROM DranoToSaldosAFavor WHERE Id = P_Id//

CREATE PROCEDURE DranoToSaldosAFavor_ObtenerPorOrigen(IN P_CveOrigen CHAR(1), IN P_IdOrigen INT UNSIGNED)
SELECT * FROM DranoToSaldosAFavor WHERE CveOrigen = P_CveOrigen AND IdOrigen = P_IdOrigen ORDER BY Id LIMIT 1//

CREATE PROCEDURE DranoToSaldosAFavor_Obtener(IN P_CveOrigen CHAR(1), IN P_RazonSocial VARCHAR(150), IN P_FechaInicial DATETIME, IN P_FechaFinal DATETIME,
    IN P_CveStatus CHAR(1), IN P_Pagina INT UNSIGNED, IN P_Registros INT UNSIGNED)
BEGIN
    DECLARE v_Desde BIGINT UNSIGNED DEFAULT (GREATEST(P_Pagina, 1) - 1) * P_Registros;
    DECLARE v_Filas BIGINT UNSIGNED DEFAULT IF(P_Registros = 0, ~0, P_Registros);
    SELECT * FROM DranoToSaldosAFavor s
    WHERE CveOrigen = P_CveOrigen AND CveStatus = P_CveStatus AND DATE(Fecha) BETWEEN DATE(P_FechaInicial) AND DATE(P_FechaFinal)
        AND (IFNULL(P_RazonSocial, '') IN ('', '0') OR EXISTS (SELECT 1 FROM DranoTo t JOIN DranoToClientes c ON c.IdVenta = t.IdVenta
            WHERE s.CveOrigen = 'C' AND t.Id = s.IdOrigen AND c.Nombre LIKE CONCAT('%', P_RazonSocial, '%')))
    ORDER BY Id LIMIT v_Desde, v_Filas;
END//

-- Un saldo nuevo queda disponible con todo su importe.
CREATE PROCEDURE DranoToSaldosAFavor_Guardar(INOUT P_Id INT UNSIGNED, IN P_CveOrigen CHAR(1), IN P_IdOrigen INT UNSIGNED, IN P_Importe DECIMAL(14,2),
    IN P_Observaciones VARCHAR(500), IN P_Usuario INT UNSIGNED)
BEGIN
    IF P_Id = 0 THEN
        INSERT INTO DranoToSaldosAFavor (CveOrigen, IdOrigen, Importe, Saldo, Observaciones, CveStatus, Usuario)
        VALUES (P_CveOrigen, P_IdOrigen, P_Importe, P_Importe, P_Observaciones, 'D', P_Usuario);
        SET P_Id = LAST_INSERT_ID();
    ELSE
        UPDATE DranoToSaldosAFavor SET CveOrigen = P_CveOrigen, IdOrigen = P_IdOrigen, Saldo = Saldo + P_Importe - Importe, Importe = P_Importe,
            Observaciones = P_Observaciones, Usuario = P_Usuario
        WHERE Id = P_Id;
    END IF;
END//

CREATE PROCEDURE DranoToSaldosAFavor_Cancelar(IN P_IdSaldo INT UNSIGNED, IN P_Observaciones VARCHAR(500), IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToSaldosAFavor WHERE Id = P_IdSaldo), 'El saldo a favor no existe');
    UPDATE DranoToSaldosAFavor SET CveStatus = 'C', Observaciones = P_Observaciones, Usuario = P_Usuario WHERE Id = P_IdSaldo;
END//

-- Paga el crédito con el saldo; el crédito sin saldo por pagar queda pagado con saldo a favor.
CREATE PROCEDURE DranoToSaldosAFavor_Aplicar(IN P_IdSaldo INT UNSIGNED, IN P_IdDranoTo INT UNSIGNED, IN P_Importe DECIMAL(14,2), IN P_Usuario INT UNSIGNED)
BEGIN
    CALL DranoToRequerir(EXISTS (SELECT 1 FROM DranoToSaldosAFavor WHERE Id = P_IdSaldo AND CveStatus = 'D' AND Saldo >= P_Importe), 'El saldo a favor no alcanza');
    UPDATE DranoToSaldosAFavor SET Saldo = Saldo - P_Importe, Usuario = P_Usuario WHERE Id = P_IdSaldo;
    CALL DranoToRegistrarPago(P_IdDranoTo, 'S', P_IdSaldo, NOW(), P_Importe, 'S', P_Usuario);
END//

-- Cancela el pago, devuelve su importe al saldo y regresa el crédito que liquidó a su status anterior.
CREATE PROCEDURE DranoToSaldosAFavor_Desplicar(IN P_IdPago INT UNSIGNED, IN P_Usuario INT UNSIGNED)
BEGIN
    DECLARE v_IdDranoTo, v_IdSaldo INT UNSIGNED;
    DECLARE v_Importe DECIMAL(14,2);
    DECLARE v_CveStatusCredito CHAR(1);
    SELECT IdDranoTo, IdOrigen, Importe, CveStatusCredito INTO v_IdDranoTo, v_IdSaldo, v_Importe, v_CveStatusCredito
    FROM DranoToPagos WHERE Id = P_IdPago AND CveOrigen = 'S' AND CveStatus = 'A';
    CALL DranoToRequerir(v_IdDranoTo IS NOT NULL, 'El pago no existe');
    UPDATE DranoToPagos SET CveStatus = 'C', Usuario = P_Usuario WHERE Id = P_IdPago;
    UPDATE DranoToSaldosAFavor SET Saldo = Saldo + v_Importe, Usuario = P_Usuario WHERE Id = v_IdSaldo;
    IF v_CveStatusCredito IS NOT NULL THEN
        CALL DranoToRegistrarStatus(v_IdDranoTo, v_CveStatusCredito, NULL, P_Usuario);
    END IF;
END//

DELIMITER ;
