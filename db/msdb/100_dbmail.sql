-- msdb.dbo.sp_send_dbmail: queues one mail (recipients ';'-separated, files in @file_attachments ';'-separated,
-- read when the mail is sent) through @profile_name, or the default profile. The stand-in's mailer sends it.
DROP PROCEDURE IF EXISTS sp_send_dbmail;
DELIMITER //
CREATE PROCEDURE sp_send_dbmail(IN profile_name VARCHAR(128), IN recipients VARCHAR(4000), IN copy_recipients VARCHAR(4000),
  IN blind_copy_recipients VARCHAR(4000), IN subject VARCHAR(255), IN body LONGTEXT, IN body_format VARCHAR(20),
  IN file_attachments VARCHAR(4000))
BEGIN
  DECLARE vPerfil INT DEFAULT (SELECT p.profile_id FROM sysmail_profile p
                               WHERE p.name = profile_name OR (profile_name IS NULL AND p.is_default = 1) LIMIT 1);
  IF vPerfil IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'profile name is not valid';
  END IF;
  IF CONCAT(IFNULL(recipients, ''), IFNULL(copy_recipients, ''), IFNULL(blind_copy_recipients, '')) = '' THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'At least one of @recipients, @copy_recipients, @blind_copy_recipients must be specified.';
  END IF;
  INSERT INTO sysmail_mailitems (profile_id, recipients, copy_recipients, blind_copy_recipients, subject, body, body_format, file_attachments)
  VALUES (vPerfil, recipients, copy_recipients, blind_copy_recipients, subject, body, IFNULL(body_format, 'TEXT'), file_attachments);
END //
DELIMITER ;

-- The default profile: the mail stand-in (stubs/Smtp) on 127.0.0.1:2525.
INSERT IGNORE INTO sysmail_profile (profile_id, name, email_address, display_name, servername, port, is_default)
VALUES (1, 'WMS', 'wms@localhost', 'WMS', '127.0.0.1', 2525, 1);
