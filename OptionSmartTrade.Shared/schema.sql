-- The tables the jobs touch, in plain SQL that SQL Server and SQLite both run. Every table carries
-- the audit columns that DBManager.TableFixedColumn fills on insert and update.
CREATE TABLE Trade10 (
    UserId INT NOT NULL,
    FutureAcct NVARCHAR(20) NOT NULL,
    TradeId NVARCHAR(50) NOT NULL,
    ContractDate DATETIME NOT NULL,
    OptionProduct NVARCHAR(20) NULL,
    CommType NVARCHAR(10) NULL,
    EntrustTime DATETIME NOT NULL,
    SymbolCode NVARCHAR(20) NULL,
    SymbolCode2 NVARCHAR(20) NULL,
    BuySell NVARCHAR(10) NULL,
    BuySell2 NVARCHAR(10) NULL,
    BuySellName NVARCHAR(20) NULL,
    StrikePrice INT NULL,
    StrikePrice2 INT NULL,
    Qty INT NOT NULL,
    TriggerPrice FLOAT NOT NULL,
    EntrustPrice FLOAT NOT NULL,
    EntrustType NVARCHAR(10) NULL,
    EntrustNewClose NVARCHAR(10) NULL,
    EntrustNo NVARCHAR(20) NULL,
    TradeStatus NVARCHAR(20) NULL,
    TradePrice FLOAT NULL,
    TradeTime DATETIME NULL,
    TradeMsg NVARCHAR(200) NULL,
    IsTradeError INT NULL,
    StopPrice FLOAT NULL,
    StopTime DATETIME NULL,
    ActionName NVARCHAR(50) NULL,
    UpdateTime DATETIME NOT NULL,
    ModifyUserId NVARCHAR(50) NULL,
    ModifyDate NVARCHAR(10) NULL,
    ModifyTime NVARCHAR(8) NULL,
    ModifyFunction NVARCHAR(100) NULL,
    PRIMARY KEY (UserId, FutureAcct, TradeId, ContractDate)
);

CREATE TABLE Setting04 (
    CalendarDate DATETIME NOT NULL,
    CalendarName NVARCHAR(50) NOT NULL,
    CalendarType NVARCHAR(20) NOT NULL,
    CalendarDuration INT NOT NULL,
    ModifyUserId NVARCHAR(50) NULL,
    ModifyDate NVARCHAR(10) NULL,
    ModifyTime NVARCHAR(8) NULL,
    ModifyFunction NVARCHAR(100) NULL,
    PRIMARY KEY (CalendarDate, CalendarType)
);

CREATE TABLE Sys_ColumnDefine (
    TableName NVARCHAR(50) NOT NULL,
    ColumnName NVARCHAR(50) NOT NULL,
    ColumnTitle NVARCHAR(100) NOT NULL,
    ModifyUserId NVARCHAR(50) NULL,
    ModifyDate NVARCHAR(10) NULL,
    ModifyTime NVARCHAR(8) NULL,
    ModifyFunction NVARCHAR(100) NULL,
    PRIMARY KEY (TableName, ColumnName)
);
