-- Esquema de DranoTo para MariaDB: las tablas y un procedimiento por comando.
-- El procedimiento se llama como el comando con '.' cambiado por '_'; sus parámetros, como en el código (P_...).
-- Listas: un id 0, un nombre vacío o '0', los status 'T' (todos) y 'N' (ninguno) y la clave 'U' (indefinido) no filtran;
-- P_Registros 0 da todas las filas, si no, la página P_Pagina (la primera es la 1).
-- Claves de status: A activo, C cancelado. Créditos: V en validación, R recibido, E enviado, P pagado,
-- S pagado con saldo a favor, C cancelado. Lógicos: S sí, N no.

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

DELIMITER ;
