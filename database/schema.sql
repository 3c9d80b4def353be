-- Nomina database: the tables of NominaDBContext, Familiar and Configuraciones, the stored
-- procedures the code calls, and the notification templates it asks for by code.
-- T-SQL for SQL Server; batches are split by GO.

CREATE TABLE Funcionario (
    CodigoFuncionario INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    NombreCompleto NVARCHAR(200) NULL,
    NombrePreferidoCompleto NVARCHAR(200) NULL,
    IdentificacionFuncionario NVARCHAR(20) NULL,
    CorreoElectronicoFuncionario NVARCHAR(150) NULL,
    CorreoElectronicoFuncionarioPersonal NVARCHAR(150) NULL,
    EstadoFuncionario BIT NULL,
    CodigoJefeFuncionario INT NULL,
    EsPrimerIngreso BIT NULL,
    CodigoRelacion INT NULL,
    Constrasena NVARCHAR(500) NULL,
    CodigoRol BIT NULL,
    CodigoTipoIdentificacion INT NULL,
    NombreTipoIdentificacion NVARCHAR(50) NULL,
    CodigoIESS NVARCHAR(20) NULL,
    FechaNacimientoFuncionario DATETIME2 NULL,
    EstadoCivilFuncionario NVARCHAR(50) NULL,
    Sexo NVARCHAR(20) NULL,
    Genero NVARCHAR(50) NULL,
    Etnia NVARCHAR(50) NULL,
    Region NVARCHAR(50) NULL,
    TipoSangre NVARCHAR(10) NULL,
    Nacionalidad NVARCHAR(50) NULL,
    Pais NVARCHAR(50) NULL,
    Provincia NVARCHAR(50) NULL,
    Canton NVARCHAR(50) NULL,
    Parroquia NVARCHAR(50) NULL,
    CiudadNacimiento NVARCHAR(50) NULL,
    CiudadTrabajo NVARCHAR(50) NULL,
    DireccionExactaFuncionario NVARCHAR(300) NULL,
    TelefonoCasa NVARCHAR(20) NULL,
    TelefonoCelular NVARCHAR(20) NULL,
    TelefonoOficina NVARCHAR(20) NULL,
    TelefonoOficinaExtension NVARCHAR(10) NULL,
    ContactoEmergenciaNombre NVARCHAR(150) NULL,
    ContactoEmergenciaTelefono NVARCHAR(20) NULL,
    NumeroOficina NVARCHAR(20) NULL,
    fotofuncionario VARBINARY(MAX) NULL,
    RutaFoto1 NVARCHAR(300) NULL,
    FechaPrimerIngreso DATETIME2 NULL,
    FechaUltimoIngreso DATETIME2 NULL,
    AreaRRHH NVARCHAR(100) NULL,
    FechaIngresoLetras NVARCHAR(200) NULL
);
GO

-- Vacation periods of each employee; the procedure below computes their balances.
CREATE TABLE PeriodoVacacionesFuncionario (
    CodigoPeriodoVacacionesFuncionario INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CodigoFuncionario INT NOT NULL,
    PeriodoVacacion NVARCHAR(50) NULL,
    Desde DATE NOT NULL,
    Hasta DATE NOT NULL,
    DiasGanados DECIMAL(18,2) NOT NULL,
    DiasGanadosAntiguedad DECIMAL(18,2) NOT NULL,
    Anios INT NULL,
    TieneFinSemana INT NULL
);
GO

CREATE TABLE BoletaVacaciones (
    IdBoletaVacaciones INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CodigoFuncionario INT NOT NULL,
    FechaBoletaVacaciones DATETIME2 NOT NULL,
    EsPagadaBoletaVacaciones BIT NULL,
    ObservacionesBoletaVacaciones NVARCHAR(500) NULL,
    CodigoFuncionarioResponsable INT NULL,
    EstadoBoletaVacaciones BIT NULL,
    EsVacacionMasiva BIT NULL,
    EsConfirmadaBoletaVacaciones NVARCHAR(1) NULL,
    EsAutorizadaBoletaVacacion NVARCHAR(1) NULL,
    FechaInicioVacacion DATETIME2 NULL,
    FechaFinVacacion DATETIME2 NULL,
    CantidadDiasVacacion INT NULL,
    CodigoPeriodoVacacionesFuncionario INT NULL,
    EsExtra BIT NULL,
    EsEnviadoMail BIT NULL,
    EsVacacion BIT NULL,
    EsAntiguedad BIT NULL,
    ObservacionConfirmacion NVARCHAR(500) NULL,
    EsEnviadoMailConfirmacion BIT NULL,
    CodigoPeriodoExtra INT NULL,
    Periodo NVARCHAR(50) NULL,
    MontoProvision DECIMAL(18,2) NULL,
    Secuencial NVARCHAR(50) NULL,
    DiasPagados INT NULL,
    DiasGozados INT NULL,
    UsuarioAuditoria NVARCHAR(50) NULL,
    FechaAuditoria DATETIME2 NULL,
    CodigoPeriodoPago INT NULL,
    CodigoPeriodoFiscal INT NULL,
    FechaAutorizacion DATETIME2 NULL,
    FechaConfirmacion DATETIME2 NULL,
    UsuarioConfirmacion NVARCHAR(50) NULL
);
GO

-- A new request is pending ("N") and goes to the employee's supervisor unless it says otherwise.
CREATE TRIGGER TR_BoletaVacaciones_Insert ON BoletaVacaciones AFTER INSERT
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE BoletaVacaciones
    SET EsConfirmadaBoletaVacaciones = COALESCE(EsConfirmadaBoletaVacaciones, N'N'),
        EsAutorizadaBoletaVacacion = COALESCE(EsAutorizadaBoletaVacacion, N'N'),
        CodigoFuncionarioResponsable = COALESCE(CodigoFuncionarioResponsable,
            (SELECT f.CodigoJefeFuncionario FROM Funcionario f WHERE f.CodigoFuncionario = BoletaVacaciones.CodigoFuncionario))
    WHERE IdBoletaVacaciones IN (SELECT IdBoletaVacaciones FROM inserted);
END
GO

-- Advance slips that gmas_InsertBoletaAnticipoVacaciones stores for registered requests.
CREATE TABLE BoletaAnticipoVacaciones (
    CodigoBoletaAnticipo INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IdBoletaVacaciones INT NOT NULL,
    CodigoFuncionario INT NOT NULL,
    FechaInicioVacacion DATETIME2 NULL,
    FechaFinVacacion DATETIME2 NULL,
    CantidadDiasVacacion INT NULL,
    FechaRegistro DATETIME2 NOT NULL
);
GO

CREATE TABLE NotificacionesTemplate (
    Codigo INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code NVARCHAR(50) NOT NULL,
    Titulo NVARCHAR(180) NOT NULL,
    Asunto NVARCHAR(180) NULL,
    Descripcion NVARCHAR(180) NULL,
    Template NVARCHAR(MAX) NULL,
    Estado BIT NOT NULL
);
GO

CREATE TABLE EnvioMail_Cabecera (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Subject NVARCHAR(100) NOT NULL,
    EmailTO NVARCHAR(250) NULL,
    EmailCC NVARCHAR(MAX) NULL,
    EmailCCO NVARCHAR(MAX) NULL,
    Body VARBINARY(MAX) NULL,
    Body2 NVARCHAR(MAX) NULL,
    solicitante NVARCHAR(10) NULL,
    TieneAdjunto BIT NOT NULL,
    Enviado BIT NOT NULL,
    Observacion NVARCHAR(50) NULL,
    UsuarioAuditoria NVARCHAR(50) NULL,
    FechaAuditoria DATETIME2 NULL
);
GO

CREATE TABLE SecurityTokens (
    Token NVARCHAR(512) NOT NULL PRIMARY KEY,
    Origin NVARCHAR(100) NULL,
    ModelId INT NULL,
    ModelKey NVARCHAR(255) NULL,
    ExpirationDateTime DATETIME2 NULL,
    IsValid BIT NULL,
    IsUsed BIT NULL,
    AdditionalInformation NVARCHAR(MAX) NULL,
    UserCreated NVARCHAR(255) NULL
);
GO

CREATE TABLE Feriado (
    CodigoFeriado INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    idMes INT NULL,
    CodigoPeriodoFiscal INT NULL,
    FechaDesdeFeriado DATETIME2 NULL,
    FechaHastaFeriado DATETIME2 NULL,
    CodigoTipoFeriado INT NULL,
    Descripcion NVARCHAR(500) NULL,
    CodigoCanton INT NULL
);
GO

CREATE TABLE Configuraciones (
    CodigoConfiguracion INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DescripcionConfiguracion NVARCHAR(200) NULL,
    EstadoConfiguracion BIT NULL,
    ValorConfiguracion NVARCHAR(200) NULL,
    ColumnaConfiguracion NVARCHAR(100) NULL
);
GO

CREATE TABLE Familiar (
    CodigoFamiliar INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    NombreFamiliar NVARCHAR(100) NULL,
    PrimerApellidoFamiliar NVARCHAR(100) NULL,
    SegundoApellidoFamiliar NVARCHAR(100) NULL,
    EdadFamiliar SMALLINT NULL,
    EscolaridadFamiliar NVARCHAR(100) NULL,
    ProfesionFamiliar NVARCHAR(100) NULL,
    FechaNacimiento DATETIME2 NULL,
    EsDiscapacitado BIT NOT NULL,
    EnfermedadCatastrofica BIT NOT NULL,
    Sexo INT NULL REFERENCES Configuraciones (CodigoConfiguracion),
    GradoDiscapacidad DECIMAL(18,2) NULL,
    CodigoRelacionFamiliar INT NULL REFERENCES Configuraciones (CodigoConfiguracion),
    CodigoEstadoCivil INT NULL REFERENCES Configuraciones (CodigoConfiguracion),
    FechaEvento DATETIME2 NULL,
    EstadoFamiliar BIT NOT NULL,
    Observacion NVARCHAR(500) NULL,
    CampoAdicional NVARCHAR(500) NULL,
    CodigoFuncionario INT NULL,
    IdentificacionFamiliar NVARCHAR(20) NULL,
    RutaArchivo NVARCHAR(500) NULL,
    EstadoGP BIT NOT NULL,
    IngresosGrabados BIT NOT NULL
);
GO

-- Employee record, with the supervisor taken from CodigoJefeFuncionario.
CREATE PROCEDURE gmas_balconv2GetFuncionario
    @IdentificacionFuncionario NVARCHAR(20)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT f.CodigoFuncionario, f.CodigoTipoIdentificacion, f.IdentificacionFuncionario, f.CodigoIESS,
           f.NombreCompleto, f.NombrePreferidoCompleto AS NombrePreferido, f.FechaNacimientoFuncionario,
           f.EstadoCivilFuncionario, f.Sexo, f.Genero, f.Etnia, f.Region, f.TipoSangre, f.Nacionalidad,
           f.Pais, f.Provincia, f.Canton, f.Parroquia, f.CiudadNacimiento, f.CiudadTrabajo,
           f.DireccionExactaFuncionario, f.CorreoElectronicoFuncionario, f.CorreoElectronicoFuncionarioPersonal,
           f.TelefonoCasa, f.TelefonoCelular, f.TelefonoOficina, f.TelefonoOficinaExtension,
           f.ContactoEmergenciaNombre, f.ContactoEmergenciaTelefono, f.NumeroOficina, f.fotofuncionario,
           f.RutaFoto1, f.FechaPrimerIngreso, f.FechaUltimoIngreso,
           CAST(DATEDIFF(DAY, f.FechaPrimerIngreso, GETDATE()) / 365.25 AS DECIMAL(18,2)) AS AniosAntiguedad,
           f.AreaRRHH, f.FechaIngresoLetras,
           j.NombreCompleto AS NombreSupervisor, j.CorreoElectronicoFuncionario AS EmailSupervisor,
           j.IdentificacionFuncionario AS IdentificacionSupervisor, j.CodigoFuncionario AS CodigoSupervisor,
           f.NombreTipoIdentificacion
    FROM Funcionario f
    LEFT JOIN Funcionario j ON j.CodigoFuncionario = f.CodigoJefeFuncionario
    WHERE LTRIM(RTRIM(f.IdentificacionFuncionario)) = @IdentificacionFuncionario;
END
GO

-- One row a vacation period: days taken are the confirmed requests that start in the period,
-- days available the period's total less those, days anticipated the pending ones.
CREATE PROCEDURE gmas_balconv2GetPeriodoVacacionFuncionario
    @IdentificacionFuncionario NVARCHAR(20)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT p.CodigoFuncionario, f.IdentificacionFuncionario, f.NombreCompleto,
           CAST(p.Desde AS NVARCHAR(10)) AS Desde, CAST(p.Hasta AS NVARCHAR(10)) AS Hasta,
           p.DiasGanados, p.DiasGanadosAntiguedad,
           CAST(p.DiasGanados + p.DiasGanadosAntiguedad AS DECIMAL(18,2)) AS TotalDiasVacacion,
           CAST(COALESCE(t.Tomados, 0) AS INT) AS DiasTomados,
           CAST(p.DiasGanados + p.DiasGanadosAntiguedad - COALESCE(t.Tomados, 0) AS DECIMAL(18,2)) AS DiasDisponibles,
           p.PeriodoVacacion, p.CodigoPeriodoVacacionesFuncionario, p.Anios,
           CAST(DATEDIFF(DAY, p.Desde, p.Hasta) + 1 AS INT) AS TotalDiasEfectivos,
           p.TieneFinSemana,
           CAST(COALESCE(t.Anticipados, 0) AS INT) AS DiasAnticipados
    FROM PeriodoVacacionesFuncionario p
    INNER JOIN Funcionario f ON f.CodigoFuncionario = p.CodigoFuncionario
    LEFT JOIN (SELECT pp.CodigoPeriodoVacacionesFuncionario AS Codigo,
                      SUM(CASE WHEN b.EsConfirmadaBoletaVacaciones = N'S' THEN b.CantidadDiasVacacion ELSE 0 END) AS Tomados,
                      SUM(CASE WHEN b.EsConfirmadaBoletaVacaciones = N'N' THEN b.CantidadDiasVacacion ELSE 0 END) AS Anticipados
               FROM PeriodoVacacionesFuncionario pp
               INNER JOIN BoletaVacaciones b ON b.CodigoFuncionario = pp.CodigoFuncionario
                      AND b.FechaInicioVacacion >= pp.Desde AND b.FechaInicioVacacion <= pp.Hasta
               GROUP BY pp.CodigoPeriodoVacacionesFuncionario) t ON t.Codigo = p.CodigoPeriodoVacacionesFuncionario
    WHERE LTRIM(RTRIM(f.IdentificacionFuncionario)) = @IdentificacionFuncionario
    ORDER BY p.Desde;
END
GO

-- A row only for an active employee whose identification and encrypted password match.
CREATE PROCEDURE Portal_Login
    @Usuario NVARCHAR(20),
    @Contrasena NVARCHAR(500)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT N'OK' AS resp, f.CodigoFuncionario, f.IdentificacionFuncionario, f.NombreCompleto
    FROM Funcionario f
    WHERE LTRIM(RTRIM(f.IdentificacionFuncionario)) = @Usuario
      AND f.Constrasena = @Contrasena
      AND f.EstadoFuncionario = 1;
END
GO

CREATE PROCEDURE gmas_InsertBoletaAnticipoVacaciones
    @CodigoBoleta INT
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO BoletaAnticipoVacaciones (IdBoletaVacaciones, CodigoFuncionario, FechaInicioVacacion, FechaFinVacacion, CantidadDiasVacacion, FechaRegistro)
    SELECT b.IdBoletaVacaciones, b.CodigoFuncionario, b.FechaInicioVacacion, b.FechaFinVacacion, b.CantidadDiasVacacion, GETDATE()
    FROM BoletaVacaciones b
    WHERE b.IdBoletaVacaciones = @CodigoBoleta;
END
GO

INSERT INTO NotificacionesTemplate (Code, Titulo, Asunto, Descripcion, Template, Estado) VALUES
(N'CREACION_SOLICITUD', N'Solicitud de vacaciones registrada', N'Solicitud de vacaciones registrada', N'Aviso al funcionario',
 N'<html><body><p>Hola @Model.EmployeeName,</p>
<p>Tu solicitud de vacaciones #@Model.RequestId del @Model.StartDateFormat al @Model.EndDateFormat (@Model.RequestDays días) fue registrada y espera la aprobación de @Model.ApprovalName.</p>
<p>Días disponibles: @Model.AvailableDays. Días pendientes de aprobación: @Model.AnticipatedDays.</p>
<ul>@foreach (var d in Model.detail) {<li>@d.StartDateFormat - @d.EndDateFormat: @d.TotalVacationDays días, @d.UsedDays tomados</li>}</ul>
</body></html>', 1),
(N'APROBACION_SOLCITUD', N'Solicitud de vacaciones por aprobar', N'Solicitud de vacaciones por aprobar', N'Aviso al supervisor con los enlaces de aprobación',
 N'<html><body><p>Hola @Model.ApprovalName,</p>
<p>@Model.EmployeeName solicita vacaciones del @Model.StartDateFormat al @Model.EndDateFormat (@Model.RequestDays días, solicitud #@Model.RequestId).</p>
<p><a href="@Model.UrlApproval">Aprobar</a></p>
<p><a href="@Model.UrlReject">Rechazar</a></p>
</body></html>', 1),
(N'RESPUESTA_SOLICITUD', N'Respuesta a la solicitud de vacaciones', N'Respuesta a la solicitud de vacaciones', N'Aviso al funcionario con la decisión',
 N'<html><body><p>Hola @Model.EmployeeName,</p>
<p>Tu solicitud de vacaciones #@Model.RequestId del @Model.StartDateFormat al @Model.EndDateFormat fue @Model.ApprovalResponse.</p>
<p>Observación: @Model.Observation</p>
</body></html>', 1),
(N'RESET_PASSWORD', N'Restablecer contraseña', N'Restablecer contraseña', N'Enlace para fijar una nueva contraseña',
 N'<html><body><p>Hola @Model.Names,</p>
<p>Para fijar una nueva contraseña abre este enlace: <a href="@Model.UrlRedirect">@Model.UrlRedirect</a></p>
</body></html>', 1);
GO
