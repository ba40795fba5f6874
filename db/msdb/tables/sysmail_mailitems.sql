-- Database Mail's queue (msdb): sp_send_dbmail adds a row; the SQL Server stand-in's mailer (stubs/SqlServer,
-- DatabaseMail.cs) sends the unsent ones (sent_status 0) with their files and marks them sent (1) or failed (2).
CREATE TABLE IF NOT EXISTS sysmail_mailitems (
  mailitem_id           INT AUTO_INCREMENT PRIMARY KEY,
  profile_id            INT NOT NULL,
  recipients            TEXT NULL,
  copy_recipients       TEXT NULL,
  blind_copy_recipients TEXT NULL,
  subject               VARCHAR(255) NULL,
  body                  LONGTEXT NULL,
  body_format           VARCHAR(20) NOT NULL DEFAULT 'TEXT',
  file_attachments      TEXT NULL,
  send_request_date     DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  sent_status           TINYINT NOT NULL DEFAULT 0,
  sent_date             DATETIME NULL,
  description           TEXT NULL
);
