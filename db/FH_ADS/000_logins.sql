-- Logins the code's own connection strings use (loaded once, before the databases' scripts).
-- The direct-SQL imports log in with the inline "user id='sa'; password='...'" of their connection strings, whose
-- password literal is a placeholder in this copy ('<password>', 'YOUR_PASSWORD', 'YOUR_DB_PASSWORD' in the outbound-order
-- imports; '<db-password>', '<DB_PASSWORD>', '<PASSWORD>' in these). The stand-in hands that login to MariaDB, where
-- 'sa' takes any of them. 
CREATE OR REPLACE USER 'sa'@'127.0.0.1' IDENTIFIED VIA mysql_native_password USING PASSWORD('<password>')
  OR mysql_native_password USING PASSWORD('YOUR_PASSWORD') OR mysql_native_password USING PASSWORD('YOUR_DB_PASSWORD')
  OR mysql_native_password USING PASSWORD('<db-password>') OR mysql_native_password USING PASSWORD('<DB_PASSWORD>')
  OR mysql_native_password USING PASSWORD('<PASSWORD>');
CREATE OR REPLACE USER 'sa'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD('<password>')
  OR mysql_native_password USING PASSWORD('YOUR_PASSWORD') OR mysql_native_password USING PASSWORD('YOUR_DB_PASSWORD')
  OR mysql_native_password USING PASSWORD('<db-password>') OR mysql_native_password USING PASSWORD('<DB_PASSWORD>')
  OR mysql_native_password USING PASSWORD('<PASSWORD>');
GRANT ALL PRIVILEGES ON *.* TO 'sa'@'127.0.0.1';
GRANT ALL PRIVILEGES ON *.* TO 'sa'@'localhost';
