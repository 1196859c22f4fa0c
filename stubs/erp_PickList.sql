-- Stands in for the ERP views behind the pick lists (rows come from K3): work centers, customer types, moulds,
-- materials, process steps (also by lot) and stock places (also by material and by warehouse), as plain tables.
create table h_v_IF_WorkCenter (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HBarCode varchar(50) default '', HShortNumber varchar(50) default '',
  HParentID bigint default 0, HLevel bigint default 1, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200) default '')
GO
create table h_v_K3_CusType (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HStopflag bit default 0, HRemark varchar(200) default '', HhgNumber varchar(50) default '')
GO
create table h_v_K3_Mould (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HModel varchar(100) default '', HDesignLife bigint default 0, HPicNo varchar(50) default '')
GO
create table h_v_OBDAREX_Material (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HModel varchar(100) default '', HUnitNumber varchar(50) default '',
  HUnitName varchar(50) default '', HUnitID bigint default 0, HPicNo varchar(50) default '', HStopflag bit default 0, HRemark varchar(200) default '',
  HhgNumber varchar(50) default '', HBarCode varchar(50) default '', HPhaseFlag bit default 0, HQtyDecimal int default 0, HPriceDecimal int default 0)
GO
create table h_v_OBDAREX_Process (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HStopflag bit default 0, HRemark varchar(200) default '', HBarCode varchar(50) default '')
GO
create table h_v_OBDAREX_ProcByLot (HInterID bigint not null, 工序号 bigint, HProcID bigint, 工序代码 varchar(50), 工序名称 varchar(100))
GO
create table h_v_OBDAREX_StockPlace (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HStopflag bit default 0, HSPGroupID bigint default 0, HWHID bigint default 0)
GO
create table h_v_OBDAREX_StockPlaceByMater (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HMaterID bigint default 0)
GO
create table h_v_OBDAREX_StockPlaceByWH (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HWHID bigint default 0)
GO
