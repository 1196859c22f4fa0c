-- Base data kept by the product: code trees (HParentID, HEndFlag leaf flag) and the stock-place extension.
create table Gy_ErrType (HItemID bigint identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50), HShortNumber varchar(50), HParentID bigint default 0, HLevel bigint default 0, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200), HBarCode varchar(50))
GO
create table Gy_SecType (HItemID bigint identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50), HShortNumber varchar(50), HParentID bigint default 0, HLevel bigint default 0, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200))
GO
create table Gy_SellStyle (HItemID bigint identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50), HShortNumber varchar(50), HParentID bigint default 0, HLevel bigint default 0, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200))
GO
create table Gy_SupType (HItemID bigint identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50), HShortNumber varchar(50), HParentID bigint default 0, HLevel bigint default 0, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200))
GO
create table Gy_Source (HItemID bigint identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50), HShortNumber varchar(50), HParentID bigint default 0, HLevel bigint default 0, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200), HType varchar(50), HRelationID bigint, HCenterID bigint, HEquipFileID_K3 bigint, HDeptID bigint, HProcID bigint, HOverTimes float, HWorkTimes float, HMaxWorkTimes float, HMinAdd float, HClassCount float, HGroupID bigint, HGroupK3ID bigint)
GO
create table Gy_TechnologyParameterUnit (HItemID bigint identity(1,1) primary key, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50), HShortNumber varchar(50), HParentID bigint default 0, HLevel bigint default 0, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200), HMakeTime datetime, HMakeEmp varchar(50))
GO
create table OBDAREX_StockPlace_Extend (HItemID bigint primary key, HNumber varchar(50), HBarCode varchar(50), HSPGroupID bigint, HRemark varchar(200))
GO
-- Moves the children's codes of the named table from the old prefix (e.g. '1.') to the new one ('3.').
create procedure h_p_Gy_UpdateNumber @HTableName varchar(50), @HNewNumber varchar(50), @HOldNumber varchar(50)
as
update Gy_SellStyle set HNumber = @HNewNumber + substring(HNumber, len(@HOldNumber) + 1, 50) where @HTableName = 'Gy_SellStyle' and substring(HNumber, 1, len(@HOldNumber)) = @HOldNumber
update Gy_Source set HNumber = @HNewNumber + substring(HNumber, len(@HOldNumber) + 1, 50) where @HTableName = 'Gy_Source' and substring(HNumber, 1, len(@HOldNumber)) = @HOldNumber
update Gy_SupType set HNumber = @HNewNumber + substring(HNumber, len(@HOldNumber) + 1, 50) where @HTableName = 'Gy_SupType' and substring(HNumber, 1, len(@HOldNumber)) = @HOldNumber
update Gy_TechnologyParameterUnit set HNumber = @HNewNumber + substring(HNumber, len(@HOldNumber) + 1, 50) where @HTableName = 'Gy_TechnologyParameterUnit' and substring(HNumber, 1, len(@HOldNumber)) = @HOldNumber
GO
