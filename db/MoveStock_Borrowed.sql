-- Product tables other issues own, here with only the columns the OBDAREX stock-in and move-stock procedures use;
-- drop each when its owner's script is merged: KF_PonderationBillMain_Temp (the handheld scans of a bill) and
-- Kf_ICInventory (stock by barcode and warehouse): the barcode scan views.
create table KF_PonderationBillMain_Temp (HItemID bigint identity(1,1) primary key, HInterID bigint, HBillType varchar(50),
  HBarCode varchar(200), HMaterID bigint default 0, HBatchNo varchar(50) default '', HProcID bigint default 0, HGroupID bigint default 0,
  HWhID bigint default 0, HStockPlaceID bigint default 0, HSCWHID bigint default 0, HOutStockPlaceID bigint default 0,
  HQty decimal(18,6) default 0, HAddr varchar(200), HMaker varchar(50), HMakeDate datetime default getdate(),
  HSourceInterID bigint default 0, HSourceEntryID bigint default 0, HSourceBillType varchar(50) default '', HSourceBillNo varchar(50) default '')
GO
create table Kf_ICInventory (HBarCode varchar(200), HMaterID bigint, HWHID bigint, HBatchNo varchar(50) default '', HQty decimal(18,6) default 0)
GO
