-- Tables of this project's three catalogs, as the DAL reads and writes them (plain T-SQL).
-- Main and order tables carry the RDBSTablePre prefix bsp_; the tables the DAL routes by site
-- (GeneralRoute: "_" + siteId % RDBSModulo) exist once per remainder, here _00 and _01 for RDBSModulo 2.
-- WeiSite tables have no prefix. The only data here is the region reference rows at the end.
-- Order tables live in ShoppingOrder; connections to ShoppingOrder_<year> reach them.

CREATE DATABASE NewShopping;
GO
USE NewShopping;
GO

CREATE TABLE bsp_AgentSiteMune (
    AgentSiteMenuId int,
    SiteID int,
    ModuleID int,
    Type tinyint,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (SiteID, ModuleID)
);

CREATE TABLE bsp_AttributeGroups (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AgentsId int,
    SiteId int,
    CateId int,
    Title nvarchar(20),
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_Attributes (
    AttrId int IDENTITY(1,1) PRIMARY KEY,
    AgentsId int,
    SiteId int,
    Title nvarchar(30),
    AttrGroupId int,
    IsFilter bit,
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_AttributeValues (
    Attrvalueid int IDENTITY(1,1) PRIMARY KEY,
    AgentsId int,
    SiteId int,
    AttrId int,
    AttrValue nvarchar(255),
    IsInput bit,
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_Brands (
    BrandId int IDENTITY(1,1) PRIMARY KEY,
    AgentsId int,
    SiteID int,
    Title nvarchar(20),
    Logo nvarchar(255),
    DisplyOrder int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_CateGories (
    CateId int IDENTITY(1,1) PRIMARY KEY,
    AgentsId int,
    SiteId int,
    Title nvarchar(20),
    ParentId int,
    Layer tinyint,
    IsHasChild bit,
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime,
    CateImg nvarchar(255)
);

CREATE TABLE bsp_CommissionAction_00 (
    AgentsId int,
    SiteId int,
    UId int,
    Osn nvarchar(30),
    RealName nvarchar(10),
    ActionTime datetime,
    ActionDes nvarchar(250)
);

CREATE TABLE bsp_CommissionAction_01 (
    AgentsId int,
    SiteId int,
    UId int,
    Osn nvarchar(30),
    RealName nvarchar(10),
    ActionTime datetime,
    ActionDes nvarchar(250)
);

CREATE TABLE bsp_CommissionCash_00 (
    CommissionCashCode nvarchar(30),
    AgentsId int,
    SiteId int,
    UserCode nvarchar(30),
    DistroAccountCode nvarchar(30),
    AccType tinyint,
    TrueName nvarchar(20),
    AccountNo nvarchar(100),
    Phone nvarchar(15),
    CPrice decimal(18,2),
    CTime datetime,
    CStatus tinyint,
    CStatusDes nvarchar(100),
    BankName nvarchar(100),
    AddTime datetime,
    PRIMARY KEY (CommissionCashCode)
);

CREATE TABLE bsp_CommissionCash_01 (
    CommissionCashCode nvarchar(30),
    AgentsId int,
    SiteId int,
    UserCode nvarchar(30),
    DistroAccountCode nvarchar(30),
    AccType tinyint,
    TrueName nvarchar(20),
    AccountNo nvarchar(100),
    Phone nvarchar(15),
    CPrice decimal(18,2),
    CTime datetime,
    CStatus tinyint,
    CStatusDes nvarchar(100),
    BankName nvarchar(100),
    AddTime datetime,
    PRIMARY KEY (CommissionCashCode)
);

CREATE TABLE bsp_CommissionLogs_00 (
    AgentsId int,
    SiteId int,
    Osn varchar(30),
    OrderPayFee decimal(18,2),
    ProductCode varchar(30),
    ProductPrice decimal(18,2),
    CommissionMode tinyint,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    Distribution1Code nvarchar(30),
    Distribution2Code nvarchar(30),
    Distribution3Code nvarchar(30),
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    CommissionStatus1 tinyint,
    CommissionStatus2 tinyint,
    CommissionStatus3 tinyint,
    ActionType tinyint,
    ActionTime datetime,
    ActionDes nvarchar(300),
    Operator int,
    OperatorName nvarchar(20)
);

CREATE TABLE bsp_CommissionLogs_01 (
    AgentsId int,
    SiteId int,
    Osn varchar(30),
    OrderPayFee decimal(18,2),
    ProductCode varchar(30),
    ProductPrice decimal(18,2),
    CommissionMode tinyint,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    Distribution1Code nvarchar(30),
    Distribution2Code nvarchar(30),
    Distribution3Code nvarchar(30),
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    CommissionStatus1 tinyint,
    CommissionStatus2 tinyint,
    CommissionStatus3 tinyint,
    ActionType tinyint,
    ActionTime datetime,
    ActionDes nvarchar(300),
    Operator int,
    OperatorName nvarchar(20)
);

CREATE TABLE bsp_Distribution_Time (
    Tid int IDENTITY(1,1) PRIMARY KEY,
    AgentsId int,
    SiteId int,
    Name nvarchar(20),
    IsEnable bit,
    DistributionType tinyint,
    TimeSlotWay tinyint,
    BufferTime smallint,
    EffectiveTime smallint,
    NextDayService tinyint,
    DayStartTime nvarchar(5),
    DayEndTime nvarchar(5),
    WeekWay tinyint,
    PresetWeek nvarchar(10),
    CustomWeek nvarchar(10),
    DisplayOrder int,
    AddTime datetime
);

CREATE TABLE bsp_DistributorLog_00 (
    LogCode nvarchar(30),
    AgentsId int,
    SiteId int,
    UId int,
    Operator nvarchar(20),
    ActionType tinyint,
    ActionDes nvarchar(250),
    ActionTime datetime,
    OpperIP nvarchar(20),
    PRIMARY KEY (LogCode)
);

CREATE TABLE bsp_DistributorLog_01 (
    LogCode nvarchar(30),
    AgentsId int,
    SiteId int,
    UId int,
    Operator nvarchar(20),
    ActionType tinyint,
    ActionDes nvarchar(250),
    ActionTime datetime,
    OpperIP nvarchar(20),
    PRIMARY KEY (LogCode)
);

CREATE TABLE bsp_Distributors_00 (
    DistributionCode nvarchar(30),
    AgentsId int,
    SiteId int,
    UserCode nvarchar(30),
    DistroLev nvarchar(30),
    ShopName nvarchar(50),
    ShopType int,
    Layer tinyint,
    Logo nvarchar(255),
    QRCodeShop nvarchar(255),
    QRCodePromote nvarchar(255),
    ShopShareKey nvarchar(30),
    ShopNo nvarchar(20),
    ShopUrl nvarchar(255),
    DistroStatus tinyint,
    CountSubDistro int NOT NULL DEFAULT 0,
    CountDistro2 int NOT NULL DEFAULT 0,
    CountDistro3 int NOT NULL DEFAULT 0,
    CountOrders int NOT NULL DEFAULT 0,
    CountSales decimal(18,2) NOT NULL DEFAULT 0,
    CountProductSales int NOT NULL DEFAULT 0,
    CountCommissions decimal(18,2) NOT NULL DEFAULT 0,
    CountExtract decimal(18,2) NOT NULL DEFAULT 0,
    DistrBalance decimal(18,2) NOT NULL DEFAULT 0,
    CountSubUsers int NOT NULL DEFAULT 0,
    JoinMode tinyint,
    TrueName nvarchar(20),
    Mobile nvarchar(15),
    WechaNo nvarchar(50),
    RegisterIp nvarchar(15),
    RegionCode nvarchar(6),
    RegisterTime datetime,
    Remark nvarchar(500),
    AddTime datetime,
    DetialAddress nvarchar(50),
    ExpireTime datetime,
    ModTime datetime,
    UserId int NOT NULL DEFAULT 0,
    NewQrCodePromote nvarchar(255),
    PRIMARY KEY (DistributionCode, SiteId)
);

CREATE TABLE bsp_Distributors_01 (
    DistributionCode nvarchar(30),
    AgentsId int,
    SiteId int,
    UserCode nvarchar(30),
    DistroLev nvarchar(30),
    ShopName nvarchar(50),
    ShopType int,
    Layer tinyint,
    Logo nvarchar(255),
    QRCodeShop nvarchar(255),
    QRCodePromote nvarchar(255),
    ShopShareKey nvarchar(30),
    ShopNo nvarchar(20),
    ShopUrl nvarchar(255),
    DistroStatus tinyint,
    CountSubDistro int NOT NULL DEFAULT 0,
    CountDistro2 int NOT NULL DEFAULT 0,
    CountDistro3 int NOT NULL DEFAULT 0,
    CountOrders int NOT NULL DEFAULT 0,
    CountSales decimal(18,2) NOT NULL DEFAULT 0,
    CountProductSales int NOT NULL DEFAULT 0,
    CountCommissions decimal(18,2) NOT NULL DEFAULT 0,
    CountExtract decimal(18,2) NOT NULL DEFAULT 0,
    DistrBalance decimal(18,2) NOT NULL DEFAULT 0,
    CountSubUsers int NOT NULL DEFAULT 0,
    JoinMode tinyint,
    TrueName nvarchar(20),
    Mobile nvarchar(15),
    WechaNo nvarchar(50),
    RegisterIp nvarchar(15),
    RegionCode nvarchar(6),
    RegisterTime datetime,
    Remark nvarchar(500),
    AddTime datetime,
    DetialAddress nvarchar(50),
    ExpireTime datetime,
    ModTime datetime,
    UserId int NOT NULL DEFAULT 0,
    NewQrCodePromote nvarchar(255),
    PRIMARY KEY (DistributionCode, SiteId)
);

CREATE TABLE bsp_DistriCommissionAdjustLog_00 (
    LogCode nvarchar(30),
    SiteId int,
    AgentsId int,
    UserCode nvarchar(30),
    DistributorCode nvarchar(30),
    BeforeAdjust decimal(18,2),
    AfteAdjust decimal(18,2),
    AdjustMoney decimal(18,2),
    AdjustTime datetime,
    AdjustReason nvarchar(250),
    Operator nvarchar(20),
    OperatorId int,
    OpperIP nvarchar(20),
    PRIMARY KEY (LogCode)
);

CREATE TABLE bsp_DistriCommissionAdjustLog_01 (
    LogCode nvarchar(30),
    SiteId int,
    AgentsId int,
    UserCode nvarchar(30),
    DistributorCode nvarchar(30),
    BeforeAdjust decimal(18,2),
    AfteAdjust decimal(18,2),
    AdjustMoney decimal(18,2),
    AdjustTime datetime,
    AdjustReason nvarchar(250),
    Operator nvarchar(20),
    OperatorId int,
    OpperIP nvarchar(20),
    PRIMARY KEY (LogCode)
);

CREATE TABLE bsp_DistriLevel (
    DistriLevel nvarchar(30),
    SiteId int,
    AgentsId int,
    LevelName nvarchar(30),
    LevelWeight int,
    CommissionMode tinyint,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    UpgradeBonus decimal(18,2),
    TotalCommission decimal(18,2),
    TotalOrderMoney decimal(18,2),
    TotalDistrOrderMoney decimal(18,2),
    SubDistrAllCount int,
    SubDistrCount int,
    PRIMARY KEY (DistriLevel, SiteId)
);

CREATE TABLE bsp_DistroAccounts_00 (
    DistroAccountCode nvarchar(30),
    AgentsId int,
    SiteId int,
    AccType tinyint,
    UId int,
    DistributionCode nvarchar(30),
    TrueName nvarchar(20),
    AccountNo nvarchar(100),
    Mobile nvarchar(15),
    BankName nvarchar(100),
    IsDefault bit,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (DistroAccountCode)
);

CREATE TABLE bsp_DistroAccounts_01 (
    DistroAccountCode nvarchar(30),
    AgentsId int,
    SiteId int,
    AccType tinyint,
    UId int,
    DistributionCode nvarchar(30),
    TrueName nvarchar(20),
    AccountNo nvarchar(100),
    Mobile nvarchar(15),
    BankName nvarchar(100),
    IsDefault bit,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (DistroAccountCode)
);

CREATE TABLE bsp_DistrShopLogs_00 (
    Agentsid int,
    SiteId int,
    DistributorCode nvarchar(30),
    PardentShopName nvarchar(50),
    CreateTime datetime,
    DistrRegMode tinyint,
    Mobile nvarchar(20),
    UserName nvarchar(20),
    Openid nvarchar(128),
    ActionType tinyint,
    ActionTime datetime,
    ActionDes nvarchar(250),
    OpperIP nvarchar(20)
);

CREATE TABLE bsp_DistrShopLogs_01 (
    Agentsid int,
    SiteId int,
    DistributorCode nvarchar(30),
    PardentShopName nvarchar(50),
    CreateTime datetime,
    DistrRegMode tinyint,
    Mobile nvarchar(20),
    UserName nvarchar(20),
    Openid nvarchar(128),
    ActionType tinyint,
    ActionTime datetime,
    ActionDes nvarchar(250),
    OpperIP nvarchar(20)
);

CREATE TABLE bsp_Employees (
    Id int IDENTITY(1,1) PRIMARY KEY,
    SiteID int,
    AgentsId int,
    RoleId int,
    UserCode nvarchar(30),
    MaxNum int,
    Type int,
    State int,
    LoginName nvarchar(30),
    PassWord nvarchar(32),
    TrueName nvarchar(20),
    Tel nvarchar(20),
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_EmployeesMoreRole (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SiteID int,
    AgentsId int,
    UserCode nvarchar(10),
    RoleName nvarchar(20),
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_EmployeesRole (
    Roleid int IDENTITY(1,1) PRIMARY KEY,
    SiteID int,
    AgentsId int,
    Type tinyint,
    RoleName nvarchar(20),
    RoleDesc nvarchar(255),
    State int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_ExpreeSite (
    ECid int IDENTITY(1,1) PRIMARY KEY,
    SiteId int,
    AgentsId int,
    ExpreeCompany nvarchar(20),
    ExpreeName nvarchar(20),
    ExpreeValue nvarchar(10),
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_Express (
    Eid int IDENTITY(1,1) PRIMARY KEY,
    SiteId int,
    AgentsId int,
    Title nvarchar(30),
    EStyle tinyint,
    IsLimit bit,
    IsManFree bit,
    MinFreePrice decimal(18,2),
    IsActive bit,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_ExpressArea (
    SiteId int,
    AgentsId int,
    Eid int,
    SendTyle tinyint,
    ProvinceCode nvarchar(6),
    CityCode nvarchar(6),
    AreaCode nvarchar(6),
    EStyle tinyint,
    FistCount int,
    FirstMoney decimal(18,2),
    SecondCount int,
    SecondMoney decimal(18,2),
    UniteMoney decimal(18,2),
    IsManFree bit,
    MinFreeMoney decimal(18,2),
    ModTime datetime,
    AddTime datetime,
    PRIMARY KEY (Eid, SendTyle, AreaCode)
);

CREATE TABLE bsp_ExpressDetail (
    Eid int,
    SiteId int,
    AgentsId int,
    SendTyle tinyint,
    FistCount int,
    FirstMoney decimal(18,2),
    SecondCount int,
    SecondMoney decimal(18,2),
    UniteMoney decimal(18,2),
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (Eid, SendTyle)
);

CREATE TABLE bsp_ExtractActions_00 (
    ExtractActionsCode nvarchar(30),
    AgentsId int,
    SiteId int,
    CommissionCashCode nvarchar(30),
    UserCode nvarchar(30),
    OperationName nvarchar(20),
    OperationIdentity nvarchar(20),
    StatusId tinyint,
    OperationDes nvarchar(200),
    AddTime datetime,
    PRIMARY KEY (ExtractActionsCode)
);

CREATE TABLE bsp_ExtractActions_01 (
    ExtractActionsCode nvarchar(30),
    AgentsId int,
    SiteId int,
    CommissionCashCode nvarchar(30),
    UserCode nvarchar(30),
    OperationName nvarchar(20),
    OperationIdentity nvarchar(20),
    StatusId tinyint,
    OperationDes nvarchar(200),
    AddTime datetime,
    PRIMARY KEY (ExtractActionsCode)
);

CREATE TABLE bsp_Home_Template (
    SiteID int,
    Url nvarchar(255),
    AgentsID int,
    XML nvarchar(max),
    CopyXML1 nvarchar(max),
    CopyXML2 nvarchar(max),
    CopyXML3 nvarchar(max),
    Is_Moren bit,
    AddTime datetime,
    ModTime datetime,
    ModTime1 datetime,
    ModTime2 datetime,
    ModTime3 datetime,
    Name1 nvarchar(20),
    Name2 nvarchar(20),
    Name3 nvarchar(20),
    PRIMARY KEY (SiteID, Url)
);

CREATE TABLE bsp_ImageFile (
    FileCode nvarchar(30),
    SiteId int,
    FileName nvarchar(30),
    ParentCode nvarchar(30),
    AddTime datetime,
    PRIMARY KEY (FileCode)
);

CREATE TABLE bsp_Menus (
    MID int IDENTITY(1,1) PRIMARY KEY,
    ParentID int,
    Type int,
    ModuleName nvarchar(50),
    ModuleDesc nvarchar(255),
    PageName nvarchar(255),
    ClassName nvarchar(50),
    Sequence int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_ProductImages_00 (
    PimgCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    ShowImg nvarchar(255),
    ISMainImg bit,
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (PimgCode)
);

CREATE TABLE bsp_ProductImages_01 (
    PimgCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    ShowImg nvarchar(255),
    ISMainImg bit,
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (PimgCode)
);

CREATE TABLE bsp_ProductKeywords_00 (
    KeywordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    Keyword nvarchar(20),
    ReleVancy int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (KeywordCode)
);

CREATE TABLE bsp_ProductKeywords_01 (
    KeywordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    Keyword nvarchar(20),
    ReleVancy int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (KeywordCode)
);

CREATE TABLE bsp_ProductLevelPrice_00 (
    AgentsId int,
    SiteID int,
    PCode nvarchar(30),
    UserRid int,
    VipPrice decimal(18,2),
    PRIMARY KEY (PCode, UserRid)
);

CREATE TABLE bsp_ProductLevelPrice_01 (
    AgentsId int,
    SiteID int,
    PCode nvarchar(30),
    UserRid int,
    VipPrice decimal(18,2),
    PRIMARY KEY (PCode, UserRid)
);

CREATE TABLE bsp_Products_00 (
    ProductCode nvarchar(30),
    AgentsId int,
    SiteID int,
    Title nvarchar(100),
    SecondCateid int,
    FirstCateid int,
    Brandid int,
    ShopLowPrice decimal(18,2),
    ShopHighPrice decimal(18,2),
    MarketPrice decimal(18,2),
    IsVipActive bit,
    CostPrice decimal(18,2),
    Wight decimal(18,2),
    Volumn decimal(18,2),
    State tinyint,
    ISWarring bit,
    IsBest bit,
    IsHot bit,
    IsNew bit,
    IsShow bit,
    ShowImg nvarchar(255),
    StoreAllNumber int NOT NULL DEFAULT 0,
    SaleCount int NOT NULL DEFAULT 0,
    VisitCount int NOT NULL DEFAULT 0,
    ReviewCount int NOT NULL DEFAULT 0,
    Star1Count int,
    Star2Count int,
    Star3Count int,
    Star4Count int,
    Star5Count int,
    IsDistr bit,
    CommissionMode tinyint,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime,
    Eid int,
    ProductStyle tinyint,
    SkuCode nvarchar(30),
    WarnStore int,
    description ntext,
    PRIMARY KEY (ProductCode, SiteID)
);

CREATE TABLE bsp_Products_01 (
    ProductCode nvarchar(30),
    AgentsId int,
    SiteID int,
    Title nvarchar(100),
    SecondCateid int,
    FirstCateid int,
    Brandid int,
    ShopLowPrice decimal(18,2),
    ShopHighPrice decimal(18,2),
    MarketPrice decimal(18,2),
    IsVipActive bit,
    CostPrice decimal(18,2),
    Wight decimal(18,2),
    Volumn decimal(18,2),
    State tinyint,
    ISWarring bit,
    IsBest bit,
    IsHot bit,
    IsNew bit,
    IsShow bit,
    ShowImg nvarchar(255),
    StoreAllNumber int NOT NULL DEFAULT 0,
    SaleCount int NOT NULL DEFAULT 0,
    VisitCount int NOT NULL DEFAULT 0,
    ReviewCount int NOT NULL DEFAULT 0,
    Star1Count int,
    Star2Count int,
    Star3Count int,
    Star4Count int,
    Star5Count int,
    IsDistr bit,
    CommissionMode tinyint,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime,
    Eid int,
    ProductStyle tinyint,
    SkuCode nvarchar(30),
    WarnStore int,
    description ntext,
    PRIMARY KEY (ProductCode, SiteID)
);

CREATE TABLE bsp_ProductSkus_00 (
    PCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    SkuCode nvarchar(30),
    Psn nvarchar(30),
    StoreNumber int NOT NULL DEFAULT 0,
    LimitNumber int,
    MarketPrice decimal(18,2),
    ShopPrice decimal(18,2),
    CostPrice decimal(18,2),
    ClassImg nvarchar(255),
    SalesCount int NOT NULL DEFAULT 0,
    Wight decimal(18,2),
    Volumn decimal(18,2),
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (PCode, SkuCode)
);

CREATE TABLE bsp_ProductSkus_01 (
    PCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    SkuCode nvarchar(30),
    Psn nvarchar(30),
    StoreNumber int NOT NULL DEFAULT 0,
    LimitNumber int,
    MarketPrice decimal(18,2),
    ShopPrice decimal(18,2),
    CostPrice decimal(18,2),
    ClassImg nvarchar(255),
    SalesCount int NOT NULL DEFAULT 0,
    Wight decimal(18,2),
    Volumn decimal(18,2),
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (PCode, SkuCode)
);

CREATE TABLE bsp_ProductSkusTeam_00 (
    SkuCode nvarchar(30),
    AgentsId int,
    SiteID int,
    AttrId int,
    AttrvalueId int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (SkuCode, AttrId)
);

CREATE TABLE bsp_ProductSkusTeam_01 (
    SkuCode nvarchar(30),
    AgentsId int,
    SiteID int,
    AttrId int,
    AttrvalueId int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (SkuCode, AttrId)
);

CREATE TABLE bsp_ProductStats_00 (
    RecordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    Category nvarchar(10),
    Value nvarchar(20),
    Count int,
    PRIMARY KEY (RecordCode)
);

CREATE TABLE bsp_ProductStats_01 (
    RecordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    ProductCode nvarchar(30),
    Category nvarchar(10),
    Value nvarchar(20),
    Count int,
    PRIMARY KEY (RecordCode)
);

CREATE TABLE bsp_refundpassword (
    SiteId int,
    AgentsId int,
    PassWord nvarchar(32),
    DayTimes int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (SiteId)
);

CREATE TABLE bsp_Regions (
    RegionId smallint,
    Name nvarchar(50),
    ParentCode nvarchar(6),
    Code nvarchar(6),
    RegionCoordinates nvarchar(4000),
    PRIMARY KEY (RegionId)
);

CREATE TABLE bsp_RoleModule (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SiteID int,
    AgentsId int,
    RoleID int,
    ModuleCode int,
    Type int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_Set_Account (
    SiteId int,
    AgentsId int,
    RegType tinyint,
    RegtiMespan int,
    LoginType tinyint,
    IsRemember bit,
    LoginfailTimes smallint,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (SiteId)
);

CREATE TABLE bsp_Set_Credit (
    SiteID int,
    AgentsId int,
    PaycreditName nvarchar(20),
    PaycreditPrice decimal(18,2),
    DayMaxPcredits int,
    OrderMaxPcredits int,
    RegisterPaycredits int,
    LoginPaycredits int,
    EmailPcredits int,
    MobilePcredits int,
    MessagesPcredits int,
    OrdersrPcredits int,
    ReviewPcredits int,
    IsEnablepay bit,
    RankcreditName nvarchar(20),
    DayMaxRankcredits int,
    Registerrankcredits int,
    Loginrankcredits int,
    EmailRankcredits int,
    MobileRankcredits int,
    MessagesRankcredits int,
    OrderRankcredits int,
    ReviewRankcredits int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (SiteID)
);

CREATE TABLE bsp_Set_DistrShop (
    Id int IDENTITY(1,1) PRIMARY KEY,
    AgentsId int,
    SiteId int,
    DistrRegMode tinyint,
    IsOpenReg bit,
    IsCheckDistro bit,
    IsCheckCommission bit,
    IsCheckChangeCommission bit,
    IsUpgrade bit,
    IsDistriPurchase bit,
    UpgrandCondition tinyint,
    RelationRule tinyint,
    MinCommission decimal(18,2),
    CommissionMode tinyint,
    Necessary nvarchar(30),
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    NickNameLev1 nvarchar(20),
    NickNameLev2 nvarchar(20),
    NickNameLev3 nvarchar(20),
    RegRemark nvarchar(max),
    RecruitRemark nvarchar(max),
    PropagandaImg nvarchar(255),
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_Set_Site (
    SiteID int,
    AgentsID int,
    ShopTitle nvarchar(50),
    SiteUrl nvarchar(200),
    ErweimaUrl nvarchar(200),
    ShopName nvarchar(20),
    ShopPhone nvarchar(20),
    ShopDesp nvarchar(255),
    SiteTitle nvarchar(50),
    ShopLogo nvarchar(200),
    SeoKeyword nvarchar(50),
    SeoDescription nvarchar(200),
    icp nvarchar(50),
    Script nvarchar(4000),
    Islicensed bit,
    AddTime datetime,
    Unit nvarchar(2),
    ModTime datetime,
    PRIMARY KEY (SiteID)
);

CREATE TABLE bsp_Set_Upload (
    SiteId int,
    AgentsId int,
    UploadServer nvarchar(180),
    UploadimgType nvarchar(60),
    UploadimgSize int,
    WatermarkType smallint,
    AddTime datetime,
    WatermarkQuality smallint NOT NULL DEFAULT 0,
    WatermarkPosition smallint NOT NULL DEFAULT 0,
    WatermarkText nvarchar(50),
    WatermarkTextFont nvarchar(20),
    WatermarkTextSize nvarchar(50),
    WatermarkImg nvarchar(255),
    WatermarkImgopacity int NOT NULL DEFAULT 0,
    BrandthumbSize nvarchar(255),
    ProductshowthumbSize nvarchar(255),
    ListImgSize nvarchar(255),
    DetailImgSize nvarchar(255),
    CartImgSize nvarchar(255),
    UserAvatarthumbSize nvarchar(255),
    UserrankavatarthumbSize nvarchar(255),
    ModTime datetime,
    PRIMARY KEY (SiteId)
);

CREATE TABLE bsp_Set_Vshop (
    SiteId int,
    AgentsId int,
    IsOpenDistro bit,
    Isonlywechat bit,
    IsGuestsc bit,
    SubmitType tinyint,
    GuestsCount smallint,
    MembersCount smallint,
    Scexpire smallint,
    Osnformat nvarchar(50),
    OnlinePayexpire smallint,
    BrohisCount int,
    MaxshipAddress smallint,
    FavoriteCount smallint,
    EnableVipprice bit,
    EnablesInce bit,
    PrintType tinyint,
    Is_Page bit,
    LessStock bit,
    AddTime datetime,
    StockDefault int,
    Is_Cod bit,
    ModTime datetime,
    UpgrandCondition tinyint NOT NULL DEFAULT 0,
    MemberRights nvarchar(2000),
    PRIMARY KEY (SiteId)
);

CREATE TABLE bsp_ShipAddresses (
    ShipAddressCode nvarchar(30),
    AgentsId int,
    SiteId int,
    UserCode nvarchar(30),
    IsDefault bit,
    Consignee nvarchar(20),
    Mobile nvarchar(15),
    Phone nvarchar(12),
    Email nvarchar(30),
    Regioncode nvarchar(6),
    Address nvarchar(150),
    ZipCode nvarchar(6),
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (ShipAddressCode)
);

CREATE TABLE bsp_Since_Addresses (
    SID int IDENTITY(1,1) PRIMARY KEY,
    SiteId int,
    AgentsId int,
    ShopName nvarchar(20),
    IsEnable bit,
    LinkMan nvarchar(10),
    LinkPhone nvarchar(20),
    LinkMobile nvarchar(20),
    Regioncode nvarchar(6),
    Address nvarchar(100),
    JingDu nvarchar(50),
    WeiDu nvarchar(50),
    AddressImg nvarchar(255),
    Remark nvarchar(100),
    DisplayOrder int,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_TemplateMessageList (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ShortID nvarchar(50),
    Cid tinyint,
    CName nvarchar(50),
    TempNo smallint,
    Name nvarchar(50),
    ISActive bit,
    SiteId int NOT NULL DEFAULT 0
);

CREATE TABLE bsp_TemplateMessageSet (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AgentsID int,
    SiteID int,
    ListID int,
    ShortID nvarchar(50),
    TemplateId nvarchar(100),
    SendSeller bit,
    SendDistr bit,
    SendBuyer bit,
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_TemplateMore (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SiteID int,
    AgentsID int,
    ListID tinyint,
    Name nvarchar(20),
    Phone nvarchar(20),
    SellerOpenId nvarchar(128),
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_UploadImage (
    ImgCode nvarchar(30),
    SiteId int,
    ImgName nvarchar(100),
    ImageFileName nvarchar(30),
    FileCode nvarchar(30),
    AddTime datetime,
    PRIMARY KEY (ImgCode)
);

CREATE TABLE bsp_User_Ranks (
    UserRd int IDENTITY(1,1) PRIMARY KEY,
    AgentsID int,
    SiteID int,
    Title nvarchar(30),
    LevelWeight int,
    Avatar nvarchar(255),
    Turnover decimal(18,2),
    TradingTimes int,
    VipPrice decimal(18,2),
    AddTime datetime,
    ModTime datetime
);

CREATE TABLE bsp_User_Relationship_00 (
    UserCode nvarchar(30),
    PartendCode nvarchar(30),
    SiteID int,
    AgentsId int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (UserCode)
);

CREATE TABLE bsp_User_Relationship_01 (
    UserCode nvarchar(30),
    PartendCode nvarchar(30),
    SiteID int,
    AgentsId int,
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (UserCode)
);

CREATE TABLE bsp_UserInfo_00 (
    AgentsId int,
    SiteId int,
    UserCode nvarchar(30),
    UserName nvarchar(20),
    Phoner nvarchar(15),
    RegionCode nvarchar(6),
    DetialAddress nvarchar(50),
    Poestion nvarchar(50),
    Comanty nvarchar(50),
    Buessiness nvarchar(50),
    AddTime datetime,
    Head nvarchar(255),
    Email nvarchar(255),
    ModTime datetime,
    PRIMARY KEY (UserCode, SiteId)
);

CREATE TABLE bsp_UserInfo_01 (
    AgentsId int,
    SiteId int,
    UserCode nvarchar(30),
    UserName nvarchar(20),
    Phoner nvarchar(15),
    RegionCode nvarchar(6),
    DetialAddress nvarchar(50),
    Poestion nvarchar(50),
    Comanty nvarchar(50),
    Buessiness nvarchar(50),
    AddTime datetime,
    Head nvarchar(255),
    Email nvarchar(255),
    ModTime datetime,
    PRIMARY KEY (UserCode, SiteId)
);

CREATE TABLE bsp_Users_00 (
    UserCode nvarchar(30),
    SiteID int,
    AgentsID int,
    Openid nvarchar(128),
    UserName nvarchar(20),
    Email nvarchar(30),
    Mobile nvarchar(20),
    Password nvarchar(32),
    NickName nvarchar(20),
    Avatar nvarchar(255),
    PayCredits int,
    RankCredits int,
    PayBalance decimal(18,2) NOT NULL DEFAULT 0,
    RestBalance decimal(18,2),
    ISVerifyEmail tinyint,
    ISVerifyMobile tinyint,
    Salt nvarchar(6),
    ShareKey nvarchar(30),
    RegType tinyint,
    Isdisable bit,
    AddTime datetime,
    UserRd int NOT NULL DEFAULT 0,
    TradeCount int NOT NULL DEFAULT 0,
    LiftbanTime datetime,
    ModTime datetime,
    PRIMARY KEY (UserCode, SiteID)
);

CREATE TABLE bsp_Users_01 (
    UserCode nvarchar(30),
    SiteID int,
    AgentsID int,
    Openid nvarchar(128),
    UserName nvarchar(20),
    Email nvarchar(30),
    Mobile nvarchar(20),
    Password nvarchar(32),
    NickName nvarchar(20),
    Avatar nvarchar(255),
    PayCredits int,
    RankCredits int,
    PayBalance decimal(18,2) NOT NULL DEFAULT 0,
    RestBalance decimal(18,2),
    ISVerifyEmail tinyint,
    ISVerifyMobile tinyint,
    Salt nvarchar(6),
    ShareKey nvarchar(30),
    RegType tinyint,
    Isdisable bit,
    AddTime datetime,
    UserRd int NOT NULL DEFAULT 0,
    TradeCount int NOT NULL DEFAULT 0,
    LiftbanTime datetime,
    ModTime datetime,
    PRIMARY KEY (UserCode, SiteID)
);

GO
CREATE DATABASE ShoppingOrder;
GO
USE ShoppingOrder;
GO

CREATE TABLE bsp_Orders_00 (
    OSN nvarchar(30),
    AgentsId int,
    SiteID int,
    UserCode nvarchar(30),
    OrderState tinyint,
    ProductAmount decimal(18,2),
    OrderAmount decimal(18,2),
    SurplusMoney decimal(18,2),
    Is_Review bit,
    ShipSN nvarchar(30),
    ShipSystemName nvarchar(20),
    ShipFriendName nvarchar(30),
    DistributionTime nvarchar(50),
    PaySN nvarchar(30),
    PaySystemName nvarchar(20),
    PayFriendName nvarchar(30),
    PayMode tinyint,
    PayTime datetime,
    Regioncode nvarchar(6),
    Consignee nvarchar(20),
    Mobile nvarchar(15),
    Phone nvarchar(12),
    Email nvarchar(30),
    Zipcode nvarchar(6),
    Address nvarchar(150),
    BestTime datetime,
    ShipFee decimal(18,2),
    PayFee decimal(18,2) NOT NULL DEFAULT 0,
    FullCut int,
    VipPrice decimal(18,2),
    Discount decimal(18,2),
    PaycreditCount int,
    PaycreditMoney decimal(18,2),
    CouponMoney int,
    Weight int,
    Buyerremark nvarchar(200),
    Ip nvarchar(15),
    DistroId1 nvarchar(30),
    DistroId2 nvarchar(30),
    DistroId3 nvarchar(30),
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    IsSL tinyint,
    SinceType tinyint,
    SinceLinkMan nvarchar(15),
    SinceLinkTel nvarchar(12),
    SinceAddress nvarchar(100),
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (OSN, SiteID)
);

CREATE TABLE bsp_Orders_01 (
    OSN nvarchar(30),
    AgentsId int,
    SiteID int,
    UserCode nvarchar(30),
    OrderState tinyint,
    ProductAmount decimal(18,2),
    OrderAmount decimal(18,2),
    SurplusMoney decimal(18,2),
    Is_Review bit,
    ShipSN nvarchar(30),
    ShipSystemName nvarchar(20),
    ShipFriendName nvarchar(30),
    DistributionTime nvarchar(50),
    PaySN nvarchar(30),
    PaySystemName nvarchar(20),
    PayFriendName nvarchar(30),
    PayMode tinyint,
    PayTime datetime,
    Regioncode nvarchar(6),
    Consignee nvarchar(20),
    Mobile nvarchar(15),
    Phone nvarchar(12),
    Email nvarchar(30),
    Zipcode nvarchar(6),
    Address nvarchar(150),
    BestTime datetime,
    ShipFee decimal(18,2),
    PayFee decimal(18,2) NOT NULL DEFAULT 0,
    FullCut int,
    VipPrice decimal(18,2),
    Discount decimal(18,2),
    PaycreditCount int,
    PaycreditMoney decimal(18,2),
    CouponMoney int,
    Weight int,
    Buyerremark nvarchar(200),
    Ip nvarchar(15),
    DistroId1 nvarchar(30),
    DistroId2 nvarchar(30),
    DistroId3 nvarchar(30),
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    IsSL tinyint,
    SinceType tinyint,
    SinceLinkMan nvarchar(15),
    SinceLinkTel nvarchar(12),
    SinceAddress nvarchar(100),
    AddTime datetime,
    ModTime datetime,
    PRIMARY KEY (OSN, SiteID)
);

CREATE TABLE bsp_OrderProducts_00 (
    RecordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    OSN nvarchar(30),
    UserCode nvarchar(30),
    PCode nvarchar(30),
    Name nvarchar(100),
    CateId int,
    Brandid int,
    SpecInfo nvarchar(100),
    ShowImg nvarchar(255),
    DiscountPrice decimal(18,2),
    ShopPrice decimal(18,2),
    CostPrice decimal(18,2),
    MarketPrice decimal(18,2),
    VipPrice decimal(18,2),
    Weight decimal(18,2),
    Volume decimal(18,2),
    IsReview bit,
    RealCount int NOT NULL DEFAULT 0,
    BuyCount int NOT NULL DEFAULT 0,
    SendCount int,
    Type tinyint,
    CommissionMode tinyint,
    IsDistr bit,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    AddTime datetime,
    SkuCode nvarchar(30),
    OrderPState int,
    OrderChangeCount int,
    ModTime datetime,
    ProductState int NOT NULL DEFAULT 0,
    PRIMARY KEY (RecordCode)
);

CREATE TABLE bsp_OrderProducts_01 (
    RecordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    OSN nvarchar(30),
    UserCode nvarchar(30),
    PCode nvarchar(30),
    Name nvarchar(100),
    CateId int,
    Brandid int,
    SpecInfo nvarchar(100),
    ShowImg nvarchar(255),
    DiscountPrice decimal(18,2),
    ShopPrice decimal(18,2),
    CostPrice decimal(18,2),
    MarketPrice decimal(18,2),
    VipPrice decimal(18,2),
    Weight decimal(18,2),
    Volume decimal(18,2),
    IsReview bit,
    RealCount int NOT NULL DEFAULT 0,
    BuyCount int NOT NULL DEFAULT 0,
    SendCount int,
    Type tinyint,
    CommissionMode tinyint,
    IsDistr bit,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    AddTime datetime,
    SkuCode nvarchar(30),
    OrderPState int,
    OrderChangeCount int,
    ModTime datetime,
    ProductState int NOT NULL DEFAULT 0,
    PRIMARY KEY (RecordCode)
);

CREATE TABLE bsp_OrderDetails_00 (
    RecordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    OSN nvarchar(30),
    UserCode nvarchar(30),
    PCode nvarchar(30),
    Name nvarchar(100),
    CateId int,
    Brandid int,
    SpecInfo nvarchar(100),
    ShowImg nvarchar(255),
    DiscountPrice decimal(18,2),
    ShopPrice decimal(18,2),
    CostPrice decimal(18,2),
    MarketPrice decimal(18,2),
    VipPrice decimal(18,2),
    Weight decimal(18,2),
    Volume decimal(18,2),
    IsReview bit,
    RealCount int NOT NULL DEFAULT 0,
    BuyCount int NOT NULL DEFAULT 0,
    SendCount int,
    Type tinyint,
    CommissionMode tinyint,
    IsDistr bit,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    AddTime datetime,
    SkuCode nvarchar(30),
    OrderPState int,
    OrderChangeCount int,
    ModTime datetime,
    ProductState int NOT NULL DEFAULT 0,
    PRIMARY KEY (RecordCode)
);

CREATE TABLE bsp_OrderDetails_01 (
    RecordCode nvarchar(30),
    AgentsId int,
    SiteID int,
    OSN nvarchar(30),
    UserCode nvarchar(30),
    PCode nvarchar(30),
    Name nvarchar(100),
    CateId int,
    Brandid int,
    SpecInfo nvarchar(100),
    ShowImg nvarchar(255),
    DiscountPrice decimal(18,2),
    ShopPrice decimal(18,2),
    CostPrice decimal(18,2),
    MarketPrice decimal(18,2),
    VipPrice decimal(18,2),
    Weight decimal(18,2),
    Volume decimal(18,2),
    IsReview bit,
    RealCount int NOT NULL DEFAULT 0,
    BuyCount int NOT NULL DEFAULT 0,
    SendCount int,
    Type tinyint,
    CommissionMode tinyint,
    IsDistr bit,
    CommissionLev1 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev2 decimal(18,2) NOT NULL DEFAULT 0,
    CommissionLev3 decimal(18,2) NOT NULL DEFAULT 0,
    BonusLev1 decimal(18,2),
    BonusLev2 decimal(18,2),
    BonusLev3 decimal(18,2),
    AddTime datetime,
    SkuCode nvarchar(30),
    OrderPState int,
    OrderChangeCount int,
    ModTime datetime,
    ProductState int NOT NULL DEFAULT 0,
    PRIMARY KEY (RecordCode)
);

CREATE TABLE bsp_OrderActions_00 (
    ACode nvarchar(30),
    AgentsId int,
    SiteID int,
    OSN nvarchar(30),
    RealName nvarchar(10),
    ExpressNo nvarchar(30),
    ExpressName nvarchar(20),
    ActionType tinyint,
    ActionDes nvarchar(250),
    ActionTime datetime,
    PRIMARY KEY (ACode)
);

CREATE TABLE bsp_OrderActions_01 (
    ACode nvarchar(30),
    AgentsId int,
    SiteID int,
    OSN nvarchar(30),
    RealName nvarchar(10),
    ExpressNo nvarchar(30),
    ExpressName nvarchar(20),
    ActionType tinyint,
    ActionDes nvarchar(250),
    ActionTime datetime,
    PRIMARY KEY (ACode)
);

CREATE TABLE bsp_OrderRefunds_00 (
    RefundCode nvarchar(30),
    AgentsId int,
    SiteID int,
    Osn nvarchar(30),
    state tinyint,
    ApplyTime datetime,
    PayMoney decimal(18,2),
    RefundMoney decimal(18,2),
    RefundSN nvarchar(30),
    RefundSystemName nvarchar(20),
    RefundFriendname nvarchar(30),
    RefundTime datetime,
    PaySN nvarchar(30),
    PaySystemName nvarchar(20),
    PayFriendName nvarchar(30),
    PRIMARY KEY (RefundCode, SiteID)
);

CREATE TABLE bsp_OrderRefunds_01 (
    RefundCode nvarchar(30),
    AgentsId int,
    SiteID int,
    Osn nvarchar(30),
    state tinyint,
    ApplyTime datetime,
    PayMoney decimal(18,2),
    RefundMoney decimal(18,2),
    RefundSN nvarchar(30),
    RefundSystemName nvarchar(20),
    RefundFriendname nvarchar(30),
    RefundTime datetime,
    PaySN nvarchar(30),
    PaySystemName nvarchar(20),
    PayFriendName nvarchar(30),
    PRIMARY KEY (RefundCode, SiteID)
);

GO
CREATE DATABASE WeiSite;
GO
USE WeiSite;
GO

CREATE TABLE W_Sites (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SiteName nvarchar(255),
    State int,
    UserID int,
    AgentsID int,
    Password nvarchar(255),
    tel nvarchar(255),
    address nvarchar(255),
    Longitude float,
    Latitude float,
    Title nvarchar(255),
    Keywords nvarchar(255),
    Description nvarchar(255),
    BakImgIndex nvarchar(255),
    BakImg nvarchar(255),
    BakMusic nvarchar(255),
    IsBakImg bit,
    IsBakMusic bit,
    StatCode nvarchar(255),
    IsShowTel bit,
    IsShortcutMenu bit,
    IsButtonMenu bit,
    Open_Animation smallint,
    BG_Animation smallint,
    QR_Code nvarchar(255),
    WeChaNo nvarchar(255),
    WeChaName nvarchar(255),
    HeadImg nvarchar(255),
    Public_Accounts nvarchar(255),
    Token nvarchar(255),
    AppId nvarchar(255),
    AppSecret nvarchar(255),
    Access_token nvarchar(255),
    Access_tokenTime datetime,
    MemberInfo nvarchar(255),
    DefaultPic nvarchar(255),
    ToUserName nvarchar(255),
    HomeIndex smallint,
    ChannelIndex smallint,
    ListIndex smallint,
    DetailIndex smallint,
    HomeNav smallint,
    InsideNav smallint,
    Cost decimal(18,2),
    PackageType int
);

CREATE TABLE Sys_Users (
    UserID int,
    AgentsID int,
    LoginName nvarchar(30),
    Password nvarchar(32),
    State int
);

CREATE TABLE W_SiteWechatType (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SiteID int,
    WechatType tinyint,
    IsTransfer bit NOT NULL DEFAULT 0
);

CREATE TABLE Sys_Area (
    Code nvarchar(6),
    Name nvarchar(50),
    Level smallint,
    PRIMARY KEY (Code)
);

CREATE TABLE Payment_WeiXinConfig (
    ID int IDENTITY(1,1) PRIMARY KEY,
    siteid int,
    PCName nvarchar(50),
    AppID nvarchar(50),
    mchid nvarchar(50),
    AppSecret nvarchar(50),
    PartnerKey nvarchar(50),
    APIClient_cert nvarchar(255),
    APIClient_key nvarchar(255),
    Fee_type_ID int,
    Fee_type nvarchar(20),
    Fee_fixed nvarchar(20),
    ISEnabled bit,
    AddTime datetime,
    UserID int,
    IsSLOpen int NOT NULL DEFAULT 0
);

GO

-- Regions (reference data): a province's code ends in 0000 and its ParentCode is empty;
-- a city's code ends in 00 and its ParentCode is the province; a district's ParentCode is the city.
USE NewShopping;
GO
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (1, N'北京市', N'', N'110000');
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (2, N'市辖区', N'110000', N'110100');
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (3, N'东城区', N'110100', N'110101');
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (4, N'浙江省', N'', N'330000');
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (5, N'杭州市', N'330000', N'330100');
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (6, N'西湖区', N'330100', N'330106');
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (7, N'滨江区', N'330100', N'330108');
INSERT INTO bsp_Regions (RegionId, Name, ParentCode, Code) VALUES (8, N'台湾省', N'', N'710000');
GO
