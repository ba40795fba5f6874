-- SQL Server's Database Mail (msdb), as the SQL Server stand-in keeps it: a profile names the sender
-- and the SMTP server its mail goes through (SQL Server splits this into profile, account and server).
CREATE TABLE IF NOT EXISTS sysmail_profile (
  profile_id    INT AUTO_INCREMENT PRIMARY KEY,
  name          VARCHAR(128) NOT NULL UNIQUE,
  email_address VARCHAR(128) NOT NULL,
  display_name  VARCHAR(128) NULL,
  servername    VARCHAR(128) NOT NULL,
  port          INT NOT NULL DEFAULT 25,
  is_default    BIT NOT NULL DEFAULT 0
);
