-- Kf_ICStockBillSub_WMS: the scanned barcodes kept with a bill, by bill type (HBillType 1 purchase stock-in,
-- 2 product stock-in, 1207 move stock); HStatus 0 = not yet posted to the ERP.
create table Kf_ICStockBillSub_WMS (HItemID bigint identity(1,1) primary key, HInterID bigint, HEntryID bigint, HBillType varchar(50),
  HMaterID bigint default 0, HProcID bigint default 0, HWhID bigint default 0, HSCWhID bigint default 0, HGroupID bigint default 0,
  HQty decimal(18,6) default 0, HBarCode varchar(200), HAddr varchar(200), HMaker varchar(50), HMakeDate datetime,
  HSourceInterID bigint default 0, HSourceEntryID bigint default 0, HSourceBillType varchar(50), HSourceBillNo varchar(50),
  HSourceItemID bigint default 0, HStatus int default 0)
GO
-- Keeps the scans of a bill (KF_PonderationBillMain_Temp, same HInterID and HBillType) as its barcodes, replacing earlier ones.
create procedure h_p_Kf_ICStockBillSub_WMS_Insert @HInterID bigint, @HBillType varchar(50), @HBillNo varchar(50)
as
delete from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = @HBillType
insert into Kf_ICStockBillSub_WMS (HInterID, HEntryID, HBillType, HMaterID, HProcID, HWhID, HSCWhID, HGroupID, HQty, HBarCode, HAddr,
  HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceItemID)
select HInterID, HItemID, HBillType, HMaterID, HProcID, HWhID, HSCWHID, HGroupID, HQty, HBarCode, HAddr,
  HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HItemID
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = @HBillType
GO
