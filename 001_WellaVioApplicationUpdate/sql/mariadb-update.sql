-- The update jobs' tables and procedure on MariaDB, which stands in for SQL Server: the update poll
-- of 005 Applications/Updater.cs reads tblUpdatesDisponiveis; UpdateClient.GetDBVersion runs
-- corVersao_LoadLast and reads its columns 3 and 2 as "Versao.Revisao". Tables are kept when
-- loaded again.
CREATE TABLE IF NOT EXISTS tblUpdatesDisponiveis (
  ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  AppID VARCHAR(100) NOT NULL,
  Versao VARCHAR(50) NOT NULL,
  Data DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  CanUpdate INT NOT NULL DEFAULT 1,
  Deleted INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS corVersao (
  ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Data DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Revisao VARCHAR(20) NOT NULL,
  Versao VARCHAR(20) NOT NULL
);

DELIMITER //
CREATE OR REPLACE PROCEDURE corVersao_LoadLast()
BEGIN
  SELECT ID, Data, Revisao, Versao FROM corVersao ORDER BY ID DESC LIMIT 1;
END //
DELIMITER ;
