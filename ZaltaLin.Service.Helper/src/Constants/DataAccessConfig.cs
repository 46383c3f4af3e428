/*
 * Keeps SQL Server table names, DDL scripts and trigger templates as string constants for other
 * code to execute; nothing here runs SQL itself. CREATE scripts build the SIA_ job, configuration,
 * failure, charge, import and migration tables and the two synchronization tables. Column scripts
 * extend existing tables one column at a time, and drop scripts remove synchronization tables and
 * triggers. Once their <<...>> placeholders are replaced, the trigger templates log every insert,
 * update and delete on a watched table into SynchronizationRequest in SIA_IntegrationDb, so that
 * database and table must exist for anything to be logged.
 */
using System;

namespace ZaltaLin.Service.Helper.Constants
{
    /// <summary>
    /// Every member is a const, so each value is copied into the assemblies that use it when they
    /// are compiled; after a script here changes, those assemblies must be rebuilt to pick it up.
    /// </summary>
    public class DataAccessConfig
    {

        /// <summary>
        /// The scripts spell out their table names instead of using these constants, so a rename
        /// has to be made in both places; for example SIAMigrationTableName must stay equal to the
        /// name in MigrationTable, and SIAChargeJobTableName to the one in ChargeJobTableScript.
        /// </summary>
        public const string SIAJobsTableName = "SIA_Jobs";
        public const string SIAConfigurationTableName = "SIA_Configuration";
        public const string SIAFailedJobsTableName = "SIA_FailedJobs";
        public const string SIAMigrationTableName = "SIA_MigrationHistory";
        public const string SIAChargeJobTableName = "SIA_ChargeJob";
        public const string SIAImportJobTableName = "SIA_ImportJob";

        /// <summary>
        /// Like the other CREATE TABLE scripts it has no existence check, so running it against a
        /// database that already has SIA_Jobs raises an error and callers must check first. It
        /// already defines OnProcess and Sequence, so the matching column scripts do nothing on a
        /// table it created, while IsSelected, EmailTo, UploadToFtp and ApiEndpoint appear only
        /// after their own column scripts run.
        /// </summary>
        public const string SIAJobsTableScript = @"
                                                    CREATE TABLE [dbo].[SIA_Jobs](
	                                                    [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                    [TaskName] [nvarchar](255) NOT NULL,
	                                                    [FileName] [nvarchar](255) NOT NULL,
	                                                    [FilePath] [nvarchar](255) NOT NULL,
	                                                    [OutputFormat] [nvarchar](255) NULL,
	                                                    [OutputPath] [nvarchar](255) NULL,
	                                                    [NextRunDatetime] [datetime] NULL,
                                                        [OnProcess] bit null,
                                                        [Sequence] int null
                                                     CONSTRAINT [PK_SIA_Jobs] PRIMARY KEY CLUSTERED 
                                                    (
	                                                    [Id] ASC
                                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                    ) ON [PRIMARY]";

        /// <summary>
        /// ConfigKey carries no unique constraint, so the same key can be stored in several rows;
        /// TEXTIMAGE_ON places the nvarchar(max) ConfigValue data in the PRIMARY filegroup along
        /// with the rows.
        /// </summary>
        public const string SIAConfigurationTableScript = @"
                                                            CREATE TABLE [dbo].[SIA_Configuration](
	                                                            [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                            [ConfigKey] [nvarchar](255) NOT NULL,
	                                                            [ConfigValue] [nvarchar](max) NULL,
                                                             CONSTRAINT [PK_SIA_Configuration] PRIMARY KEY CLUSTERED 
                                                            (
	                                                            [Id] ASC
                                                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

        /// <summary>
        /// JobId has no foreign key and JobType is free text, so a row can point at any job table;
        /// RunDate and Created are NOT NULL with no defaults, so every insert must supply both.
        /// </summary>
        public const string SIAFailedJobsTableScript = @"CREATE TABLE [dbo].[SIA_FailedJobs](
	                                                    [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                    [JobType] [nvarchar](255) NOT NULL,
	                                                    [JobId] [int] NOT NULL,
	                                                    [RunDate] [datetime] NOT NULL,
	                                                    [Created] [datetime] NOT NULL,
	                                                    [Exception] [nvarchar](max) NULL,
                                                     CONSTRAINT [PK_SIA_FailedJobs] PRIMARY KEY CLUSTERED 
                                                    (
	                                                    [Id] ASC
                                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

        /// <summary>
        /// COL_LENGTH returns NULL when the column is missing, so the ALTER runs once and later
        /// runs of the same script change nothing. It also returns NULL when SIA_Jobs itself is
        /// missing, and then the ALTER fails, so each column script must run after the table's
        /// CREATE script.
        /// </summary>
        public const string AddOnProcessColumnToSIAJobs = @"IF COL_Length('SIA_Jobs','OnProcess') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD OnProcess bit null END";

        /// <summary>
        /// Sequence is already in SIAJobsTableScript, so this only adds it to SIA_Jobs tables that
        /// lack it; rows already present then read NULL in it.
        /// </summary>
        public const string AddSequenceColumnToSIAJobs = @"IF COL_Length('SIA_Jobs','Sequence') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD Sequence int null END";
        /// <summary>
        /// IsSelected is a nullable bit with no default, so rows present when it is added read NULL
        /// rather than 0.
        /// </summary>
        public const string AddIsSelectedColumnToSIAJobs = @"IF COL_Length('SIA_Jobs','IsSelected') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD IsSelected bit null END";
        /// <summary>
        /// nvarchar(max) puts no length limit on EmailTo, unlike the nvarchar(255) columns of the
        /// CREATE script.
        /// </summary>
        public const string AddEmailToColumnToSIAJobs = @"IF COL_Length('SIA_Jobs','EmailTo') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD EmailTo nvarchar(max) null END";

        /// <summary>
        /// UploadToFtp is a nullable bit, so readers can see true, false or NULL.
        /// </summary>
        public const string AddUploadToFtpColumnToSIAJobs = @"IF COL_Length('SIA_Jobs','UploadToFtp') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD UploadToFtp bit null END";

        /// <summary>
        /// ApiEndpoint, like EmailTo, is an unbounded nvarchar(MAX) and nullable.
        /// </summary>
        public const string AddApiEndpointColumnToSIAJobs = @"IF COL_Length('SIA_Jobs','ApiEndpoint') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD ApiEndpoint nvarchar(MAX) null END";

        /// <summary>
        /// Every column except Id is nullable, so a charge job row can be saved with only some
        /// fields filled and readers must handle NULL in each. UploadToFtpFolder is not part of
        /// this script and arrives only through AddUploadToFtpFolderColumnToSIAChargeJob.
        /// </summary>
        public const string ChargeJobTableScript = @"CREATE TABLE [dbo].[SIA_ChargeJob](
	                                            [Id] [int] IDENTITY(1,1) NOT NULL,
	                                            [FileName] [nvarchar](max) NULL,
	                                            [Path] [nvarchar](max) NULL,
	                                            [OutputPath] [nvarchar](max) NULL,
	                                            [NextRunDate] [datetime] NULL,
	                                            [Format] [nvarchar](50) NULL,
	                                            [EmailTo] [nvarchar](max) NULL,
	                                            [ForUploadToFtp] [bit] NULL,
	                                            [EmailAndUploadWhenEmpty] [bit] NULL,
                                                [OnProcess] [bit] NULL,
                                             CONSTRAINT [PK_SIA_ChargeJob] PRIMARY KEY CLUSTERED 
                                            (
	                                            [Id] ASC
                                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

        /// <summary>
        /// DeleteAfterImport, UseFilename and EnableBeforeAfterResult are NOT NULL, and the ALTER
        /// statements in the same batch give them defaults, so an insert that omits them stores 1,
        /// 1 and 0. FileName, Path and NextRunDate have no defaults and must always be supplied,
        /// and FileName and Path are capped at 500 characters. The batch must run whole: the
        /// defaults exist only if the ALTERs after the CREATE succeed, and a second run fails at
        /// the CREATE because the table exists.
        /// </summary>
        public const string ImportJobTableScript = @"CREATE TABLE [dbo].[SIA_ImportJob](
	                                                [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                [FileName] [nvarchar](500) NOT NULL,
	                                                [NextRunDate] [datetime] NOT NULL,
	                                                [Path] [nvarchar](500) NOT NULL,
	                                                [DeleteAfterImport] [bit] NOT NULL,
	                                                [UseFilename] [bit] NOT NULL,
                                                    [EnableBeforeAfterResult] [bit] NOT NULL,
	                                                [OnProcess] [bit] NULL,
                                                 CONSTRAINT [PK_SIA_ImportJob] PRIMARY KEY CLUSTERED 
                                                (
	                                                [Id] ASC
                                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                ) ON [PRIMARY]

                                                ALTER TABLE [dbo].[SIA_ImportJob] ADD  CONSTRAINT [DF_SIA_ImportJob_DeleteAfterImport]  DEFAULT ((1)) FOR [DeleteAfterImport]

                                                ALTER TABLE [dbo].[SIA_ImportJob] ADD  CONSTRAINT [DF_SIA_ImportJob_UseFilename]  DEFAULT ((1)) FOR [UseFilename]
                                                ALTER TABLE [dbo].[SIA_ImportJob] ADD  CONSTRAINT [DF_SIA_ImportJob_EnableBeforeAfterResult]  DEFAULT ((0)) FOR [EnableBeforeAfterResult]

                                                ";

        /// <summary>
        /// Uses the same COL_LENGTH guard as the SIA_Jobs column scripts, so it must run after
        /// ChargeJobTableScript; charge job rows already present read NULL in the new column.
        /// </summary>
        public const string AddUploadToFtpFolderColumnToSIAChargeJob = @"IF COL_Length('SIA_ChargeJob','UploadToFtpFolder') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_ChargeJob
                                                    ADD UploadToFtpFolder nvarchar(MAX) null END";


        /// <summary>
        /// Creates SynchronizationLog without the SIA_ prefix and with no name constant above.
        /// SyncDate defaults to getdate(), the server's local time, and Direction defaults to 0, so
        /// an insert only has to name SyncID, SiteID, TableName and DataCount. SyncID has no
        /// default and must be supplied. DropSynchronizationLogs removes the table again.
        /// </summary>
        public const string SynchronizationLogs = @"
                                                    CREATE TABLE [dbo].[SynchronizationLog]
                                                    ( 
                                                    [ID][int] IDENTITY(1,1) NOT NULL,
                                                    [SyncID] [uniqueidentifier] NOT NULL,
                                                    [SiteID] [int] NOT NULL,
                                                    [SyncDate] [datetime] NOT NULL,
                                                    [Direction] [int] NOT NULL,
	                                                [TableName] [nvarchar](255) NOT NULL,
	                                                [DataCount] [int] NOT NULL,
                                                    CONSTRAINT[PK_SynchronizationLog] PRIMARY KEY CLUSTERED
                                                    (
                                                    [ID] ASC
                                                    )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY]
                                                    ) ON[PRIMARY]
                                                    ALTER TABLE[dbo].[SynchronizationLog] ADD CONSTRAINT[DF_SynchronizationLogs_SyncDate]  DEFAULT(getdate()) FOR[SyncDate]
                                                    ALTER TABLE[dbo].[SynchronizationLog] ADD CONSTRAINT[DF_SynchronizationLogs_Direction]  DEFAULT((0)) FOR[Direction]";

        /// <summary>
        /// The trigger templates insert only TableName, PrimaryID, Activity and, for integer keys,
        /// PrimaryKeyID, so RequestedDate and RequestStatus, both NOT NULL, take their values from
        /// the defaults added here: getdate() and 1. GUID-keyed rows leave PrimaryKeyID at its
        /// default of 0. At nvarchar(10), Activity fits the six-letter INSERT, UPDATE and DELETE
        /// the triggers write. The triggers address this table through [SIA_IntegrationDb].[dbo],
        /// so it must be created in a database of that name. If a trigger's insert fails here, the
        /// data change that fired the trigger fails as well.
        /// </summary>
        public const string SynchronizationRequests = @"
                                                        CREATE TABLE[dbo].[SynchronizationRequest]
                                                        (
                                                        [ID][int] IDENTITY(1,1) NOT NULL,
                                                        [TableName] [varchar] (250) NOT NULL,
                                                        [PrimaryID] [uniqueidentifier] NOT NULL,
                                                        [PrimaryKeyID] [INT]  DEFAULT '0',
                                                        [RequestedDate] [datetime] NOT NULL,
                                                        [RequestStatus] [bit] NOT NULL,
                                                        [Activity] [nvarchar](10) NOT NULL,
                                                        CONSTRAINT[PK_SynchronizationRequest] PRIMARY KEY CLUSTERED
                                                        (
                                                        [ID] ASC
                                                        )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY]
                                                        ) ON[PRIMARY]     
                                                        ALTER TABLE[dbo].[SynchronizationRequest] ADD CONSTRAINT[DF_SynchronizationRequest_RequestedDate]  DEFAULT(getdate()) FOR[RequestedDate]   
                                                        ALTER TABLE[dbo].[SynchronizationRequest] ADD CONSTRAINT[DF_SynchronizationRequest_RequestStatus]  DEFAULT((1)) FOR[RequestStatus]";

        /// <summary>
        /// Both drop scripts check sys.tables first, so running them when the table is absent does
        /// nothing. With SynchronizationRequest dropped, the triggers find no table at their
        /// existence check and return without logging, so the data change still succeeds.
        /// </summary>
        public const string DropSynchronizationRequests = @"
                                                            IF EXISTS (SELECT * FROM sys.tables WHERE name = 'SynchronizationRequest' AND type = 'U') 
                                                           DROP TABLE SynchronizationRequest ";

        /// <summary>
        /// Dropping SynchronizationLog does not affect the triggers, since they write only to
        /// SynchronizationRequest.
        /// </summary>
        public const string DropSynchronizationLogs = @"
                                                        IF EXISTS (SELECT * FROM sys.tables WHERE name = 'SynchronizationLog' AND type = 'U') 
                                                        DROP TABLE SynchronizationLog";

        /// <summary>
        /// &lt;&lt;tablename&gt;&gt;, &lt;&lt;databasename&gt;&gt; and
        /// &lt;&lt;primarykeyname&gt;&gt; must all be replaced before execution; the table name
        /// appears in the trigger name TRG_&lt;table&gt;, in the target and, upper-cased, in each
        /// logged row. The key column's values go into the uniqueidentifier PrimaryID, so this
        /// version suits GUID keys and TriggerIntegerId suits int keys. The trigger returns early
        /// when SIA_IntegrationDb or its SynchronizationRequest table is missing. Otherwise rows in
        /// both inserted and deleted mean UPDATE, rows only in inserted mean INSERT and rows only
        /// in deleted mean DELETE, with one log row per affected row. Example: an UPDATE of two
        /// Customer rows logs two rows of ('CUSTOMER', key, 'UPDATE'), and a statement touching no
        /// rows logs nothing.
        /// </summary>
        public const string Trigger = @"CREATE TRIGGER TRG_<<tablename>>
                                        ON  [<<databasename>>].dbo.<<tablename>>
                                        AFTER INSERT,UPDATE,DELETE
                                        AS
                                        BEGIN                                       
                                            IF ( NOT EXISTS (SELECT name 
									                                FROM master.dbo.sysdatabases 
									                                WHERE ('[' + name + ']' = 'SIA_IntegrationDb' 
									                                OR name = 'SIA_IntegrationDb')))
                                            BEGIN
                                                 RETURN
                                            END
                                            ELSE
                                            BEGIN                                         
                                                IF ( NOT EXISTS (SELECT name 
										                                FROM SIA_IntegrationDb.sys.tables
										                                WHERE name = 'SynchronizationRequest'))
                                                BEGIN
                                                 RETURN
                                                END

                                                SET NOCOUNT ON;
                                                DECLARE @ID AS UNIQUEIDENTIFIER
                                                DECLARE @activity VARCHAR(20)                                                
                                                IF EXISTS(SELECT * FROM inserted) AND EXISTS (SELECT * FROM deleted)
	                                                BEGIN
		                                                SET @activity = 'UPDATE';
		                                                INSERT INTO [SIA_IntegrationDb].[dbo].SynchronizationRequest(TABLENAME, PRIMARYID,Activity) 
                                                        SELECT UPPER('<<tablename>>'), <<primarykeyname>>,@activity FROM INSERTED
	                                                END

	                                                IF EXISTS (SELECT * FROM inserted) AND NOT EXISTS(SELECT * FROM deleted)
	                                                BEGIN
		                                                SET @activity = 'INSERT';
		                                                INSERT INTO [SIA_IntegrationDb].[dbo].SynchronizationRequest(TABLENAME, PRIMARYID,Activity) 
                                                        SELECT UPPER('<<tablename>>'), <<primarykeyname>>,@activity FROM INSERTED
	                                                END

	                                                IF EXISTS(SELECT * FROM deleted) AND NOT EXISTS(SELECT * FROM inserted)
	                                                BEGIN 
		                                                SET @activity = 'DELETE';                                                        
		                                                INSERT INTO [SIA_IntegrationDb].[dbo].SynchronizationRequest(TABLENAME, PRIMARYID,Activity) 
                                                        SELECT UPPER('<<tablename>>'), <<primarykeyname>>,@activity FROM deleted
	                                                END
                                            END          
                                        END";


        /// <summary>
        /// Uses the same placeholders, checks and INSERT/UPDATE/DELETE classification as Trigger,
        /// but the key column's value goes into PrimaryKeyID and PrimaryID receives a NEWID()
        /// computed once per firing. All rows logged by one statement therefore share one
        /// PrimaryID. Example: a DELETE of ids 4 and 9 logs two DELETE rows with PrimaryKeyID 4 and
        /// 9 and the same PrimaryID. The leading space and newline before CREATE TRIGGER are
        /// allowed, since CREATE TRIGGER only has to be the first statement of its batch.
        /// </summary>
        public const string TriggerIntegerId = @" 
                                        CREATE TRIGGER TRG_<<tablename>>
                                        ON  [<<databasename>>].dbo.<<tablename>>
                                        AFTER INSERT,UPDATE,DELETE
                                        AS
                                        BEGIN                                        
                                            IF ( NOT EXISTS (SELECT name 
									                                FROM master.dbo.sysdatabases 
									                                WHERE ('[' + name + ']' = 'SIA_IntegrationDb' 
									                                OR name = 'SIA_IntegrationDb')))
                                            BEGIN
                                                RETURN
                                            END
                                            ELSE
                                            BEGIN                                                
                                                IF (NOT EXISTS (SELECT name 
										                               FROM SIA_IntegrationDb.sys.tables
										                               WHERE name = 'SynchronizationRequest'))
                                                BEGIN
                                                 RETURN
                                                END                                               

                                                SET NOCOUNT ON;
                                                DECLARE @ID AS INT
                                                DECLARE @PrimaryID AS UNIQUEIDENTIFIER
                                                DECLARE @activity VARCHAR(20);                                                
                                                SELECT @PrimaryID = NEWID()
                                                IF EXISTS(SELECT * FROM inserted) AND EXISTS (SELECT * FROM deleted)
	                                                BEGIN
		                                                SET @activity = 'UPDATE';
		                                                INSERT INTO [SIA_IntegrationDb].[dbo].SynchronizationRequest(TABLENAME,PRIMARYID, PrimaryKeyID,Activity) 
                                                        SELECT UPPER('<<tablename>>'),@PrimaryID,<<primarykeyname>>,@activity FROM INSERTED
	                                                END

	                                                IF EXISTS (SELECT * FROM inserted) AND NOT EXISTS(SELECT * FROM deleted)
	                                                BEGIN
		                                                SET @activity = 'INSERT';
		                                                INSERT INTO [SIA_IntegrationDb].[dbo].SynchronizationRequest(TABLENAME,PRIMARYID, PrimaryKeyID,Activity) 
                                                        SELECT UPPER('<<tablename>>'),@PrimaryID,<<primarykeyname>>,@activity FROM INSERTED
	                                                END

	                                                IF EXISTS(SELECT * FROM deleted) AND NOT EXISTS(SELECT * FROM inserted)
	                                                BEGIN 
		                                                SET @activity = 'DELETE';                                                        
		                                                INSERT INTO [SIA_IntegrationDb].[dbo].SynchronizationRequest(TABLENAME,PRIMARYID, PrimaryKeyID,Activity)
                                                        SELECT UPPER('<<tablename>>'),@PrimaryID, <<primarykeyname>>,@activity FROM deleted
	                                                END
           
                                            END
                                        END";

        /// <summary>
        /// Looks the trigger up by the TRG_&lt;&lt;tablename&gt;&gt; name that both templates
        /// create, so the same table name must be substituted here. CREATE TRIGGER fails when a
        /// trigger of that name already exists, so running this first lets either template be
        /// applied again, for instance to switch a table between the GUID and integer variants.
        /// </summary>
        public const string DropTrigger = @"
                                           IF EXISTS (SELECT * FROM sys.objects WHERE [name] = N'TRG_<<tablename>>' AND [type] = 'TR')
                                           DROP TRIGGER TRG_<<tablename>>";

        /// <summary>
        /// Creates the table named by SIAMigrationTableName, with a primary key called
        /// PK_SIA_Migration. None of TableName, LastSyncDate, PageSize or PageNumber has a default,
        /// so every insert must supply all four, and nothing keeps TableName unique across rows.
        /// </summary>
        public const string MigrationTable = @"CREATE TABLE [dbo].[SIA_MigrationHistory](
	                                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                                        [TableName] [nvarchar](255) NOT NULL,
	                                        [LastSyncDate] [datetime] NOT NULL,
                                            [PageSize] [int] NOT NULL,
	                                        [PageNumber] [int] NOT NULL
                                         CONSTRAINT [PK_SIA_Migration] PRIMARY KEY CLUSTERED 
                                        (
	                                        [Id] ASC
                                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                        ) ON [PRIMARY]
                                       ";

    }
}
