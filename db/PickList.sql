-- Pick lists: the product's car table, and the mould stock-bill list with each mould's life.
create table Gy_Car (HItemID bigint not null, HNumber varchar(50), HName varchar(100), HHelpCode varchar(50) default '', HShortNumber varchar(50) default '',
  HFactoryID bigint default 0, HParentID bigint default 0, HLevel bigint default 1, HEndFlag bit default 1, HStopflag bit default 0, HRemark varchar(200) default '')
GO
create table Sc_MouldStockBill (HInterID bigint not null, HMaterID bigint not null, HDesignLife bigint default 0, HUseLife bigint default 0)
GO
create view h_v_Sc_MouldStockBillList as
select HInterID, HMaterID, HDesignLife 设计寿命, HUseLife 使用寿命, HDesignLife - HUseLife 剩余寿命 from Sc_MouldStockBill
GO
