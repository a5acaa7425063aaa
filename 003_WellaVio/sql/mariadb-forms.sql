-- Tables and stored procedures of the desktop program's forms (003) on MariaDB, which stands in
-- for SQL Server: the users and operators of the login (User_*, Operator_*, NorlezoDB_GetNow) and
-- the access record of the logins (RegisterLogin_Insert). Tables are kept when loaded again.
CREATE TABLE IF NOT EXISTS Users (
  ID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Login VARCHAR(50) NOT NULL,
  Name VARCHAR(100) NOT NULL DEFAULT '',
  Password VARCHAR(64) NOT NULL DEFAULT '',
  DataAlteracaoPassword DATETIME NULL,
  Pin VARCHAR(64) NOT NULL DEFAULT '',
  DataAlteracaoPin DATETIME NULL,
  deleted INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Operators (
  ID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  UserID BIGINT NOT NULL,
  PostoFilterActive TINYINT(1) NOT NULL DEFAULT 0,
  deleted INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS RegisterLogin (
  ID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Login VARCHAR(50) NOT NULL,
  Kind VARCHAR(10) NOT NULL,
  Application VARCHAR(100) NOT NULL,
  Valid TINYINT(1) NOT NULL,
  Computer VARCHAR(100) NOT NULL,
  Date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //
CREATE OR REPLACE PROCEDURE NorlezoDB_GetNow()
BEGIN
  SELECT NOW();
END //
CREATE OR REPLACE PROCEDURE User_Select(IN pID BIGINT)
BEGIN
  SELECT ID, Login, Name, Password, DataAlteracaoPassword, Pin, DataAlteracaoPin, deleted FROM Users WHERE ID = pID AND deleted = 0;
END //
CREATE OR REPLACE PROCEDURE User_SelectByLogin(IN pLogin VARCHAR(50))
BEGIN
  SELECT ID, Login, Name, Password, DataAlteracaoPassword, Pin, DataAlteracaoPin, deleted FROM Users WHERE Login = pLogin AND deleted = 0;
END //
CREATE OR REPLACE PROCEDURE User_SelectAll()
BEGIN
  SELECT ID, Login, Name, Password, DataAlteracaoPassword, Pin, DataAlteracaoPin, deleted FROM Users WHERE deleted = 0 ORDER BY Name;
END //
CREATE OR REPLACE PROCEDURE User_Insert(IN pLogin VARCHAR(50), IN pName VARCHAR(100), IN pPassword VARCHAR(64),
  IN pDataAlteracaoPassword DATETIME, IN pPin VARCHAR(64), IN pDataAlteracaoPin DATETIME, IN pdeleted INT)
BEGIN
  INSERT INTO Users (Login, Name, Password, DataAlteracaoPassword, Pin, DataAlteracaoPin, deleted)
    VALUES (pLogin, pName, pPassword, COALESCE(pDataAlteracaoPassword, NOW()), pPin, COALESCE(pDataAlteracaoPin, NOW()), pdeleted);
  SELECT CAST(LAST_INSERT_ID() AS SIGNED) AS ID;
END //
CREATE OR REPLACE PROCEDURE User_Update(IN pID BIGINT, IN pLogin VARCHAR(50), IN pName VARCHAR(100), IN pPassword VARCHAR(64),
  IN pDataAlteracaoPassword DATETIME, IN pPin VARCHAR(64), IN pDataAlteracaoPin DATETIME, IN pdeleted INT)
BEGIN
  UPDATE Users SET Login = pLogin, Name = pName, Password = pPassword, DataAlteracaoPassword = pDataAlteracaoPassword,
    Pin = pPin, DataAlteracaoPin = pDataAlteracaoPin, deleted = pdeleted WHERE ID = pID;
END //
CREATE OR REPLACE PROCEDURE Operator_Select(IN pID BIGINT)
BEGIN
  SELECT ID, UserID, PostoFilterActive, deleted FROM Operators WHERE ID = pID AND deleted = 0;
END //
CREATE OR REPLACE PROCEDURE Operator_SelectByUser(IN pUserID BIGINT)
BEGIN
  SELECT ID, UserID, PostoFilterActive, deleted FROM Operators WHERE UserID = pUserID AND deleted = 0;
END //
CREATE OR REPLACE PROCEDURE Operator_Insert(IN pUserID BIGINT, IN pPostoFilterActive TINYINT(1), IN pdeleted INT)
BEGIN
  INSERT INTO Operators (UserID, PostoFilterActive, deleted) VALUES (pUserID, pPostoFilterActive, pdeleted);
  SELECT CAST(LAST_INSERT_ID() AS SIGNED) AS ID;
END //
CREATE OR REPLACE PROCEDURE RegisterLogin_Insert(IN pLogin VARCHAR(50), IN pKind VARCHAR(10), IN pApplication VARCHAR(100),
  IN pValid TINYINT(1), IN pComputer VARCHAR(100))
BEGIN
  INSERT INTO RegisterLogin (Login, Kind, Application, Valid, Computer) VALUES (pLogin, pKind, pApplication, pValid, pComputer);
END //
DELIMITER ;
