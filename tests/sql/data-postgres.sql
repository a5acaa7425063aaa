-- Table the PGDatabase tests (tests/DataTests.cs) read on PostgreSQL.
DROP TABLE IF EXISTS PgArtigo;
CREATE TABLE PgArtigo (
  ID SERIAL PRIMARY KEY,
  Nome VARCHAR(100),
  Preco NUMERIC(10,2),
  Ativo BOOLEAN,
  Criado TIMESTAMP
);
