-- Logins the code's own connection strings use (loaded once, before the databases' scripts).
-- The direct-SQL imports and catalogs log in on an entity's own server with the SqlUsuario / SqlPassword settings
-- (DataAccess.CadenaConeccion(servidor, baseDatos)): 'sa' / '<password>' in Web.config and the tests' App.config.
CREATE OR REPLACE USER 'sa'@'127.0.0.1' IDENTIFIED VIA mysql_native_password USING PASSWORD('<password>');
CREATE OR REPLACE USER 'sa'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD('<password>');
GRANT ALL PRIVILEGES ON *.* TO 'sa'@'127.0.0.1';
GRANT ALL PRIVILEGES ON *.* TO 'sa'@'localhost';
