-- Income/expense types.
CREATE TABLE IF NOT EXISTS MELVIFEN_IngresoEgresoTipo (
  ID_IngresoEgresoTipo INT NOT NULL PRIMARY KEY,
  Iet_Descripcion    VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO MELVIFEN_IngresoEgresoTipo VALUES (1, 'Ingreso'), (2, 'Egreso');
