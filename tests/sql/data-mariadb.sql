-- Tables and stored procedures the data-layer tests (tests/DataTests.cs) call on MariaDB, which
-- stands in for SQL Server. Procedures are named <Entity>_<Action>, as DBEntityBase and
-- DBEntityListBase call them; an insert returns the new ID as its only value.
DROP TABLE IF EXISTS Artigo;
CREATE TABLE Artigo (
  ID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Nome VARCHAR(100) NULL,
  Preco DECIMAL(10,2) NOT NULL DEFAULT 0,
  Deleted INT NOT NULL DEFAULT 0,
  DataAlteracao DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP
);

DELIMITER //
CREATE OR REPLACE PROCEDURE Artigo_Insert(IN pNome VARCHAR(100), IN pPreco DECIMAL(10,2), IN pDeleted INT)
BEGIN
  INSERT INTO Artigo (Nome, Preco, Deleted) VALUES (pNome, pPreco, pDeleted);
  SELECT CAST(LAST_INSERT_ID() AS SIGNED) AS ID;
END //
CREATE OR REPLACE PROCEDURE Artigo_Update(IN pID BIGINT, IN pNome VARCHAR(100), IN pPreco DECIMAL(10,2))
BEGIN
  UPDATE Artigo SET Nome = pNome, Preco = pPreco WHERE ID = pID;
END //
CREATE OR REPLACE PROCEDURE Artigo_Delete(IN pPC BIGINT, IN pOperador BIGINT, IN pID BIGINT)
BEGIN
  UPDATE Artigo SET Deleted = 1 WHERE ID = pID;
END //
CREATE OR REPLACE PROCEDURE Artigo_Purge(IN pID BIGINT)
BEGIN
  DELETE FROM Artigo WHERE ID = pID;
END //
CREATE OR REPLACE PROCEDURE Artigo_Select(IN pID BIGINT)
BEGIN
  SELECT ID, Nome, Preco, Deleted FROM Artigo WHERE ID = pID AND Deleted = 0;
END //
CREATE OR REPLACE PROCEDURE Artigo_SelectIncludingDeleteds(IN pID BIGINT)
BEGIN
  SELECT ID, Nome, Preco, Deleted FROM Artigo WHERE ID = pID;
END //
CREATE OR REPLACE PROCEDURE Artigo_SelectAll()
BEGIN
  SELECT ID, Nome, Preco, Deleted FROM Artigo WHERE Deleted = 0 ORDER BY ID;
END //
CREATE OR REPLACE PROCEDURE Artigo_SelectAllIncludingDeleteds()
BEGIN
  SELECT ID, Nome, Preco, Deleted FROM Artigo ORDER BY ID;
END //
CREATE OR REPLACE PROCEDURE Artigo_GetUpdates(IN pDate DATETIME)
BEGIN
  SELECT ID, Nome, Preco, Deleted FROM Artigo WHERE DataAlteracao >= pDate ORDER BY ID;
END //
DELIMITER ;

-- ==== SecArtigo section (L8: soft Delete and the ISecTables row HASH of DBEntityBase, with a running
-- application). Appended; tests/DataAppTests.cs.
DROP TABLE IF EXISTS SecArtigo;
CREATE TABLE SecArtigo (
  ID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Nome VARCHAR(100) NULL,
  Preco DECIMAL(10,2) NOT NULL DEFAULT 0,
  HASH VARCHAR(32) NULL,
  Deleted INT NOT NULL DEFAULT 0,
  DeletedPC BIGINT NULL
);
DELIMITER //
CREATE OR REPLACE PROCEDURE SecArtigo_Insert(IN pNome VARCHAR(100), IN pPreco DECIMAL(10,2), IN pHASH VARCHAR(32), IN pDeleted INT)
BEGIN
  INSERT INTO SecArtigo (Nome, Preco, HASH, Deleted) VALUES (pNome, pPreco, pHASH, pDeleted);
  SELECT CAST(LAST_INSERT_ID() AS SIGNED) AS ID;
END //
CREATE OR REPLACE PROCEDURE SecArtigo_Update(IN pID BIGINT, IN pNome VARCHAR(100), IN pPreco DECIMAL(10,2), IN pHASH VARCHAR(32))
BEGIN
  UPDATE SecArtigo SET Nome = pNome, Preco = pPreco, HASH = pHASH WHERE ID = pID;
END //
CREATE OR REPLACE PROCEDURE SecArtigo_Delete(IN pPC BIGINT, IN pOperador BIGINT, IN pID BIGINT)
BEGIN
  UPDATE SecArtigo SET Deleted = 1, DeletedPC = pPC WHERE ID = pID;
END //
CREATE OR REPLACE PROCEDURE SecArtigo_Select(IN pID BIGINT)
BEGIN
  SELECT ID, Nome, Preco, HASH, Deleted, DeletedPC FROM SecArtigo WHERE ID = pID AND Deleted = 0;
END //
CREATE OR REPLACE PROCEDURE SecArtigo_SelectIncludingDeleteds(IN pID BIGINT)
BEGIN
  SELECT ID, Nome, Preco, HASH, Deleted, DeletedPC FROM SecArtigo WHERE ID = pID;
END //
DELIMITER ;
-- ==== end of the SecArtigo section
