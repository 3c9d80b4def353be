-- Example data for trying the program by hand with the SQL Server stand-in (T-SQL).
-- Passwords are encrypted with the CryptoConfig of appsettings.json:
--   1700000002 (supervisor) Jefe2026!    1700000001 (employee) Empleado2026!
--   1700000003 has its first access pending.

INSERT INTO Funcionario (NombreCompleto, NombrePreferidoCompleto, IdentificacionFuncionario, CorreoElectronicoFuncionario,
    CorreoElectronicoFuncionarioPersonal, EstadoFuncionario, CodigoJefeFuncionario, EsPrimerIngreso, CodigoRelacion, Constrasena,
    CodigoRol, CodigoTipoIdentificacion, NombreTipoIdentificacion, FechaNacimientoFuncionario, EstadoCivilFuncionario, Sexo,
    Nacionalidad, Pais, Provincia, Canton, CiudadTrabajo, TelefonoCelular, FechaPrimerIngreso, FechaUltimoIngreso, AreaRRHH)
VALUES
(N'Marta Lucía Jiménez Paredes', N'Marta Jiménez', N'1700000002', N'marta.jimenez@taldedex.local', N'marta@personal.local',
    1, NULL, 0, 1, N'vznPFKvE0MpNzyrv460YMg==', 1, 1, N'Cédula', DATEFROMPARTS(1980, 3, 9), N'Casada', N'Mujer',
    N'Ecuatoriana', N'Ecuador', N'Pichincha', N'Quito', N'Quito', N'0990000002', DATEFROMPARTS(2012, 2, 1), DATEFROMPARTS(2012, 2, 1), N'Talento Humano'),
(N'Carlos Andrés Vega Ruiz', N'Carlos Vega', N'1700000001', N'carlos.vega@taldedex.local', N'carlos@personal.local',
    1, 1, 0, 1, N'z6tDn/cBpkVTGBClUzKwWA==', 0, 1, N'Cédula', DATEFROMPARTS(1992, 7, 21), N'Soltero', N'Hombre',
    N'Ecuatoriana', N'Ecuador', N'Pichincha', N'Quito', N'Quito', N'0990000001', DATEFROMPARTS(2019, 5, 2), DATEFROMPARTS(2019, 5, 2), N'Sistemas'),
(N'Ana Sofía Torres Mena', N'Ana Torres', N'1700000003', N'ana.torres@taldedex.local', NULL,
    1, 1, 1, 1, NULL, 0, 1, N'Cédula', DATEFROMPARTS(1998, 11, 4), N'Soltera', N'Mujer',
    N'Ecuatoriana', N'Ecuador', N'Pichincha', N'Quito', N'Quito', N'0990000003', DATEFROMPARTS(2025, 9, 1), DATEFROMPARTS(2025, 9, 1), N'Sistemas');

INSERT INTO PeriodoVacacionesFuncionario (CodigoFuncionario, PeriodoVacacion, Desde, Hasta, DiasGanados, DiasGanadosAntiguedad, Anios, TieneFinSemana) VALUES
(2, N'Periodo anterior', DATEFROMPARTS(YEAR(GETDATE()) - 1, 1, 1), DATEFROMPARTS(YEAR(GETDATE()) - 1, 12, 31), 15, 0, 6, 1),
(2, N'Periodo actual', DATEFROMPARTS(YEAR(GETDATE()), 1, 1), DATEFROMPARTS(YEAR(GETDATE()), 12, 31), 15, 1.5, 7, 1),
(2, N'Periodo siguiente', DATEFROMPARTS(YEAR(GETDATE()) + 1, 1, 1), DATEFROMPARTS(YEAR(GETDATE()) + 1, 12, 31), 15, 2, 8, 1),
(1, N'Periodo actual', DATEFROMPARTS(YEAR(GETDATE()), 1, 1), DATEFROMPARTS(YEAR(GETDATE()), 12, 31), 15, 5, 14, 1);

INSERT INTO Feriado (idMes, CodigoPeriodoFiscal, FechaDesdeFeriado, FechaHastaFeriado, CodigoTipoFeriado, Descripcion, CodigoCanton) VALUES
(1, YEAR(GETDATE()), DATEFROMPARTS(YEAR(GETDATE()), 1, 1), DATEFROMPARTS(YEAR(GETDATE()), 1, 1), 1, N'Año Nuevo', NULL),
(5, YEAR(GETDATE()), DATEFROMPARTS(YEAR(GETDATE()), 5, 1), DATEFROMPARTS(YEAR(GETDATE()), 5, 1), 1, N'Día del Trabajo', NULL),
(12, YEAR(GETDATE()), DATEFROMPARTS(YEAR(GETDATE()), 12, 25), DATEFROMPARTS(YEAR(GETDATE()), 12, 25), 1, N'Navidad', NULL),
(1, YEAR(GETDATE()) + 1, DATEFROMPARTS(YEAR(GETDATE()) + 1, 1, 1), DATEFROMPARTS(YEAR(GETDATE()) + 1, 1, 1), 1, N'Año Nuevo', NULL),
(5, YEAR(GETDATE()) + 1, DATEFROMPARTS(YEAR(GETDATE()) + 1, 5, 1), DATEFROMPARTS(YEAR(GETDATE()) + 1, 5, 1), 1, N'Día del Trabajo', NULL),
(12, YEAR(GETDATE()) + 1, DATEFROMPARTS(YEAR(GETDATE()) + 1, 12, 25), DATEFROMPARTS(YEAR(GETDATE()) + 1, 12, 25), 1, N'Navidad', NULL);

INSERT INTO Configuraciones (DescripcionConfiguracion, EstadoConfiguracion, ValorConfiguracion, ColumnaConfiguracion) VALUES
(N'Masculino', 1, N'M', N'Sexo'),
(N'Femenino', 1, N'F', N'Sexo'),
(N'Hijo/a', 1, N'HIJO', N'CodigoRelacionFamiliar'),
(N'Cónyuge', 1, N'CONYUGE', N'CodigoRelacionFamiliar'),
(N'Soltero/a', 1, N'SOLTERO', N'CodigoEstadoCivil'),
(N'Casado/a', 1, N'CASADO', N'CodigoEstadoCivil'),
(N'Unión de hecho (retirada)', 0, N'UNION', N'CodigoEstadoCivil');
