-- The handheld scanners' rows of a bill (出入库条码临时表) and of its audit (出入库条码稽核临时表);
-- HWhID/HStockPlaceID: warehouse and place of the scan, HSCWHID/HOutStockPlaceID: the other side of a move.
-- HInterID 0: scanned off line, before the bill exists.
create table KF_PonderationBillMain_Temp (HItemID bigint identity(1,1) primary key, HInterID bigint not null default 0, HBillType varchar(50) not null default '',
  HBarCode varchar(200) not null default '', HMaterID bigint not null default 0, HAuxPropID bigint not null default 0, HMTONo varchar(50) not null default '',
  HBatchNo varchar(100) not null default '', HProcID bigint not null default 0, HWhID bigint not null default 0, HStockPlaceID bigint not null default 0,
  HSCWHID bigint not null default 0, HOutStockPlaceID bigint not null default 0, HGroupID bigint not null default 0, HQty decimal(18,4) not null default 0,
  HPieceQty decimal(18,4) not null default 0, HAddr varchar(200) not null default '', HSourceBillType varchar(50) not null default '',
  HSourceInterID bigint not null default 0, HSourceEntryID bigint not null default 0, HSourceBillNo varchar(50) not null default '',
  HVDAPack varchar(100) not null default '', HVDAQty decimal(18,4) not null default 0, HMaker varchar(50) not null default '', HMakeDate datetime default getdate())
GO
create table KF_PonderationBillMain_Audit_Temp (HItemID bigint identity(1,1) primary key, HInterID bigint not null default 0, HBillType varchar(50) not null default '',
  HBarCode varchar(200) not null default '', HMaterID bigint not null default 0, HAuxPropID bigint not null default 0, HMTONo varchar(50) not null default '',
  HBatchNo varchar(100) not null default '', HProcID bigint not null default 0, HWhID bigint not null default 0, HStockPlaceID bigint not null default 0,
  HSCWHID bigint not null default 0, HOutStockPlaceID bigint not null default 0, HGroupID bigint not null default 0, HQty decimal(18,4) not null default 0,
  HPieceQty decimal(18,4) not null default 0, HAddr varchar(200) not null default '', HAuditFlag bit not null default 0, HSourceBillType varchar(50) not null default '',
  HSourceInterID bigint not null default 0, HSourceEntryID bigint not null default 0, HSourceBillNo varchar(50) not null default '',
  HVDAPack varchar(100) not null default '', HVDAQty decimal(18,4) not null default 0, HMaker varchar(50) not null default '', HMakeDate datetime default getdate())
GO
-- The product's barcode stock: what each barcode holds in a warehouse and place, and when it came in (for first in, first out).
create table Kf_ICInventory (HBarCode varchar(200) not null, HMaterID bigint not null, HAuxPropID bigint not null default 0, HMTONo varchar(50) not null default '',
  HBatchNo varchar(100) not null default '', HWHID bigint not null, HSPID bigint not null default 0, HQty decimal(18,4) not null default 0, HInDate datetime)
GO
-- How much a stock place can hold.
create table Kf_StockPlaceCapacity (HSPID bigint not null primary key, HMaxQty decimal(18,4) not null)
GO
-- A bill's scans, one row a barcode and place.
create view h_v_KF_PonderationBillMain_Temp as
select HInterID, HBillType, HBarCode, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID,
  HSourceBillType, HSourceInterID, HSourceEntryID, sum(HQty) HQty, sum(HPieceQty) HPieceQty
from KF_PonderationBillMain_Temp
group by HInterID, HBillType, HBarCode, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HSourceBillType, HSourceInterID, HSourceEntryID
GO
create view h_v_KF_PonderationBillMain_Audit_Temp as
select HInterID, HBillType, HBarCode, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID,
  HSourceBillType, HSourceInterID, HSourceEntryID, sum(HQty) HQty, sum(HPieceQty) HPieceQty, min(HAuditFlag) HAuditFlag
from KF_PonderationBillMain_Audit_Temp
group by HInterID, HBillType, HBarCode, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HSourceBillType, HSourceInterID, HSourceEntryID
GO
-- Summed by source line, material and batch, with the number of barcodes.
create view h_v_KF_PonderationBillMain_Temp_Sum as
select HInterID, HBillType, HSourceBillType, HSourceInterID, HSourceEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo,
  count(distinct HBarCode) HBarCodeCount, sum(HQty) HQty, sum(HPieceQty) HPieceQty
from KF_PonderationBillMain_Temp
group by HInterID, HBillType, HSourceBillType, HSourceInterID, HSourceEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo
GO
create view h_v_KF_PonderationBillMain_Audit_Temp_Sum as
select HInterID, HBillType, HSourceBillType, HSourceInterID, HSourceEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo,
  count(distinct HBarCode) HBarCodeCount, sum(HQty) HQty, sum(HPieceQty) HPieceQty
from KF_PonderationBillMain_Audit_Temp
group by HInterID, HBillType, HSourceBillType, HSourceInterID, HSourceEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo
GO
-- Summed by warehouse and place, beside the stock of that material and batch there.
create view h_v_KF_PonderationBillMain_Temp_Wh_SP as
select t.HInterID, t.HBillType, t.HMaterID, t.HBatchNo, t.HWhID, t.HStockPlaceID, sum(t.HQty) HQty,
  isnull((select sum(k.HQty) from Kf_ICInventory k where k.HMaterID = t.HMaterID and k.HBatchNo = t.HBatchNo and k.HWHID = t.HWhID and k.HSPID = t.HStockPlaceID), 0) HKFQty
from KF_PonderationBillMain_Temp t
group by t.HInterID, t.HBillType, t.HMaterID, t.HBatchNo, t.HWhID, t.HStockPlaceID
GO
create view h_v_KF_PonderationBillMain_Audit_Temp_Wh_SP as
select t.HInterID, t.HBillType, t.HMaterID, t.HBatchNo, t.HWhID, t.HStockPlaceID, sum(t.HQty) HQty,
  isnull((select sum(k.HQty) from Kf_ICInventory k where k.HMaterID = t.HMaterID and k.HBatchNo = t.HBatchNo and k.HWHID = t.HWhID and k.HSPID = t.HStockPlaceID), 0) HKFQty
from KF_PonderationBillMain_Audit_Temp t
group by t.HInterID, t.HBillType, t.HMaterID, t.HBatchNo, t.HWhID, t.HStockPlaceID
GO
-- Scans made off line (no bill yet).
create view h_v_KF_PonderationBillMain_Temp_OffLine as
select HItemID, HBillType, HBarCode, HMaterID, HBatchNo, HWhID, HStockPlaceID, HQty, HMakeDate from KF_PonderationBillMain_Temp where HInterID = 0
GO
create view h_v_KF_PonderationBillMain_Audit_Temp_OffLine as
select HItemID, HBillType, HBarCode, HMaterID, HBatchNo, HWhID, HStockPlaceID, HQty, HMakeDate from KF_PonderationBillMain_Audit_Temp where HInterID = 0
GO
-- Every single scan, with its time.
create view h_v_KF_PonderationBillMainDetails_Temp as
select HItemID, HInterID, HBillType, HBarCode, HMaterID, HBatchNo, HWhID, HStockPlaceID, HQty, HMakeDate from KF_PonderationBillMain_Temp
GO
-- First in, first out: for each scanned barcode of a bill (outgoing or audit), the older stock of its material that was not scanned.
create view h_v_Kf_ICInventory_FIFO_Tmp as
select s.HInterID, s.HBillType, s.HBarCode, s.HMaterID, k.HBarCode HFIFOBarCode, k.HBatchNo, k.HWHID, k.HSPID, k.HQty, k.HInDate
from (select HInterID, HBillType, HBarCode, HMaterID from KF_PonderationBillMain_Temp
      union select HInterID, HBillType, HBarCode, HMaterID from KF_PonderationBillMain_Audit_Temp) s
join (select HBarCode, min(HInDate) HInDate from Kf_ICInventory group by HBarCode) b on b.HBarCode = s.HBarCode
join Kf_ICInventory k on k.HMaterID = s.HMaterID and k.HQty > 0 and k.HInDate < b.HInDate
where not exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = s.HInterID and t.HBillType = s.HBillType and t.HBarCode = k.HBarCode)
  and not exists (select 1 from KF_PonderationBillMain_Audit_Temp t where t.HInterID = s.HInterID and t.HBillType = s.HBillType and t.HBarCode = k.HBarCode)
GO
-- The stock of each material of a bill by warehouse, place and batch, with the date its oldest came in (HInDate).
create view h_v_Kf_ICInventory_FIFO_Tmp_New as
select s.HInterID, s.HBillType, s.HMaterID, k.HWHID, k.HSPID, k.HBatchNo, sum(k.HQty) HQty, min(k.HInDate) HInDate
from (select HInterID, HBillType, HMaterID from KF_PonderationBillMain_Temp
      union select HInterID, HBillType, HMaterID from KF_PonderationBillMain_Audit_Temp) s
join Kf_ICInventory k on k.HMaterID = s.HMaterID and k.HQty > 0
group by s.HInterID, s.HBillType, s.HMaterID, k.HWHID, k.HSPID, k.HBatchNo
GO
-- A bill's barcodes with the customers that take their material, and the customer's own code of it (销售出库单条码得到客户代码).
create view h_v_K3_GetCusAndBarCodeList as
select t.HInterID, t.HBillType, t.HBarCode, t.HMaterID, sum(t.HQty) HQty, c.FCustID HCusID, c.FCusNumber HCPNumber
from KF_PonderationBillMain_Temp t join t_CusMaterial c on c.FItemID = t.HMaterID
group by t.HInterID, t.HBillType, t.HBarCode, t.HMaterID, c.FCustID, c.FCusNumber
GO
-- The stock of a barcode in a warehouse and place with its auxiliary property, batch and MTO number (0 / '' = any).
create procedure h_p_KF_ICInventory_WMS @HBarCode varchar(200), @HWHID bigint, @HSPID bigint, @HAuxPropID bigint = 0, @HBatchNo varchar(100) = '', @HMTONo varchar(50) = ''
as
select isnull(sum(HQty), 0) HQty from Kf_ICInventory
where HBarCode = @HBarCode and HWHID = @HWHID and HSPID = @HSPID and (HAuxPropID = @HAuxPropID or @HAuxPropID = 0)
  and (HBatchNo = @HBatchNo or @HBatchNo = '') and (HMTONo = @HMTONo or @HMTONo = '')
GO
-- The ERP's stock of the barcode's material and batch in a warehouse and place.
create procedure h_p_IF_ICInventory @HBarCode varchar(200), @HWHID bigint, @HSPID bigint
as
select isnull(sum(i.FQty), 0) HQty from ICInventory i
where i.FStockID = @HWHID and i.FStockPlaceID = @HSPID
  and exists (select 1 from Kf_ICInventory k where k.HBarCode = @HBarCode and k.HMaterID = i.FItemID and k.HBatchNo = i.FBatchNo)
GO
create procedure h_p_k3_icinventory @HBarCode varchar(200), @HWHID bigint, @HSPID bigint
as
exec h_p_IF_ICInventory @HBarCode, @HWHID, @HSPID
GO
-- Where to take a barcode from (the given warehouse and place, or, given 0, the one holding most of it)
-- and how much it still holds there once this bill's scans of it are taken off.
create procedure h_p_KF_ICInventory_WMS_GetWHAndSP @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(200), @HWHID bigint, @HSPID bigint
as
select top 1 k.HWHID HWhID, k.HSPID HSPID, sum(k.HQty) - isnull((select sum(t.HQty) from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID
    and t.HBillType = @HBillType and t.HBarCode = @HBarCode and t.HWhID = k.HWHID and t.HStockPlaceID = k.HSPID), 0) HKFQty
from Kf_ICInventory k
where k.HBarCode = @HBarCode and (k.HWHID = @HWHID or @HWHID = 0) and (k.HSPID = @HSPID or @HSPID = 0)
group by k.HWHID, k.HSPID
order by HKFQty desc
GO
create procedure h_p_KF_ICInventory_WMS_GetWHAndSP_Audit @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(200), @HWHID bigint, @HSPID bigint
as
select top 1 k.HWHID HWhID, k.HSPID HSPID, sum(k.HQty) - isnull((select sum(t.HQty) from KF_PonderationBillMain_Audit_Temp t where t.HInterID = @HInterID
    and t.HBillType = @HBillType and t.HBarCode = @HBarCode and t.HWhID = k.HWHID and t.HStockPlaceID = k.HSPID), 0) HKFQty
from Kf_ICInventory k
where k.HBarCode = @HBarCode and (k.HWHID = @HWHID or @HWHID = 0) and (k.HSPID = @HSPID or @HSPID = 0)
group by k.HWHID, k.HSPID
order by HKFQty desc
GO
-- The ERP's stock of the barcode's material and batch in that warehouse and place, less this bill's scans of that material and batch there.
create procedure h_p_IF_ICInventory_WMS_GetWHAndSP @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(200), @HWHID bigint, @HSPID bigint
as
select isnull(sum(i.FQty), 0) - isnull((select sum(t.HQty) from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
    and t.HWhID = @HWHID and t.HStockPlaceID = @HSPID and exists (select 1 from Kf_ICInventory k where k.HBarCode = @HBarCode and k.HMaterID = t.HMaterID and k.HBatchNo = t.HBatchNo)), 0) HKFQty
from ICInventory i
where i.FStockID = @HWHID and i.FStockPlaceID = @HSPID
  and exists (select 1 from Kf_ICInventory k where k.HBarCode = @HBarCode and k.HMaterID = i.FItemID and k.HBatchNo = i.FBatchNo)
GO
create procedure h_p_K3_ICInventory_WMS_GetWHAndSP_Audit @HInterID bigint, @HBillType varchar(50), @HBarCode varchar(200), @HWHID bigint, @HSPID bigint
as
select isnull(sum(i.FQty), 0) - isnull((select sum(t.HQty) from KF_PonderationBillMain_Audit_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
    and t.HWhID = @HWHID and t.HStockPlaceID = @HSPID and exists (select 1 from Kf_ICInventory k where k.HBarCode = @HBarCode and k.HMaterID = t.HMaterID and k.HBatchNo = t.HBatchNo)), 0) HKFQty
from ICInventory i
where i.FStockID = @HWHID and i.FStockPlaceID = @HSPID
  and exists (select 1 from Kf_ICInventory k where k.HBarCode = @HBarCode and k.HMaterID = i.FItemID and k.HBatchNo = i.FBatchNo)
GO
-- 出库组箱: a barcode scanned for a bill's batch counts only with what it holds of that batch; a row (HQtyMust, what it can take) when that is less than scanned.
create procedure h_p_Kf_CheckBarCodeQty @HInterID bigint, @HBillType varchar(50), @HBatchNo varchar(100), @HBarCode varchar(200), @HQty decimal(18,4)
as
select HQtyMust from (select isnull(sum(HQty), 0) HQtyMust from Kf_ICInventory where HBarCode = @HBarCode and HBatchNo = @HBatchNo) a where HQtyMust < @HQty
GO
-- Whether the barcode's material is the customer's product of that code: HBack 0 yes, 1 no (HBackRemark says why).
create procedure h_p_CheakBarCodeAndCP @HCusID bigint, @sCPStr varchar(100), @sBarCode varchar(200)
as
select case when exists (select 1 from Kf_ICInventory k join t_CusMaterial c on c.FItemID = k.HMaterID
    where k.HBarCode = @sBarCode and c.FCustID = @HCusID and c.FCusNumber = @sCPStr) then 0 else 1 end HBack,
  '条码' + @sBarCode + '不属于客户产品' + @sCPStr HBackRemark
GO
-- The barcode's stock lying in a warehouse and place that this bill's scans take from.
create procedure h_p_KF_ICInventory_WMS_GetWHAndSPAndBC @HInterID bigint, @HBarCode varchar(200)
as
select k.HBarCode, k.HWHID HWhID, k.HSPID HSPID, k.HQty from Kf_ICInventory k
where k.HBarCode = @HBarCode and k.HQty > 0
  and exists (select 1 from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HWhID = k.HWHID and t.HStockPlaceID = k.HSPID)
GO
-- On audit, the barcode is one of the bill's scans.
create procedure h_p_KF_CheckInfoByBarCode_Audit @HInterID bigint, @HBarCode varchar(200)
as
select HItemID, HBarCode, HQty from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBarCode = @HBarCode
GO
-- The scans of a bill that take more than the barcode holds in that warehouse and place.
create procedure h_p_KF_PonderationBillMain_Temp_CheckStock @HInterID bigint, @HBillType varchar(50)
as
select t.HBarCode, t.HMaterID, t.HWhID, t.HStockPlaceID, sum(t.HQty) HQty,
  isnull((select sum(k.HQty) from Kf_ICInventory k where k.HBarCode = t.HBarCode and k.HWHID = t.HWhID and k.HSPID = t.HStockPlaceID), 0) HKFQty
from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
group by t.HBarCode, t.HMaterID, t.HWhID, t.HStockPlaceID
having sum(t.HQty) > isnull((select sum(k.HQty) from Kf_ICInventory k where k.HBarCode = t.HBarCode and k.HWHID = t.HWhID and k.HSPID = t.HStockPlaceID), 0)
GO
create procedure h_p_KF_PonderationBillMain_Audit_Temp_CheckStock @HInterID bigint, @HBillType varchar(50)
as
select t.HBarCode, t.HMaterID, t.HWhID, t.HStockPlaceID, sum(t.HQty) HQty,
  isnull((select sum(k.HQty) from Kf_ICInventory k where k.HBarCode = t.HBarCode and k.HWHID = t.HWhID and k.HSPID = t.HStockPlaceID), 0) HKFQty
from KF_PonderationBillMain_Audit_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType
group by t.HBarCode, t.HMaterID, t.HWhID, t.HStockPlaceID
having sum(t.HQty) > isnull((select sum(k.HQty) from Kf_ICInventory k where k.HBarCode = t.HBarCode and k.HWHID = t.HWhID and k.HSPID = t.HStockPlaceID), 0)
GO
-- The lines a bill gets from its scans: one a source line, material, batch, warehouse and place.
create procedure h_p_KF_PonderationBillMain_Temp_Sub @HInterID bigint, @HBillType varchar(50)
as
select HSourceBillType, HSourceInterID, HSourceEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID,
  sum(HQty) HQty, sum(HPieceQty) HPieceQty
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = @HBillType
group by HSourceBillType, HSourceInterID, HSourceEntryID, HMaterID, HAuxPropID, HMTONo, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID
GO
-- The same lines, oldest stock first.
create procedure h_p_KF_PonderationBillMain_Temp_FIFO @HInterID bigint, @HBillType varchar(50)
as
select t.HSourceBillType, t.HSourceInterID, t.HSourceEntryID, t.HMaterID, t.HAuxPropID, t.HMTONo, t.HBatchNo, t.HWhID, t.HStockPlaceID, t.HSCWHID, t.HOutStockPlaceID,
  sum(t.HQty) HQty, sum(t.HPieceQty) HPieceQty, min(k.HInDate) HInDate
from KF_PonderationBillMain_Temp t left join (select HBarCode, min(HInDate) HInDate from Kf_ICInventory group by HBarCode) k on k.HBarCode = t.HBarCode
where t.HInterID = @HInterID and t.HBillType = @HBillType
group by t.HSourceBillType, t.HSourceInterID, t.HSourceEntryID, t.HMaterID, t.HAuxPropID, t.HMTONo, t.HBatchNo, t.HWhID, t.HStockPlaceID, t.HSCWHID, t.HOutStockPlaceID
order by min(k.HInDate)
GO
-- The same, for the bill of that number (Kf_ICStockBillMain); none when there is no such bill.
create procedure h_p_KF_PonderationBillMain_Temp_FIFO_Bill @HBillNo varchar(50), @HBillType varchar(50)
as
declare @HInterID bigint
select @HInterID = HInterID from Kf_ICStockBillMain where HBillNo = @HBillNo and HBillType = @HBillType
exec h_p_KF_PonderationBillMain_Temp_FIFO @HInterID, @HBillType
GO
-- 检查库位是否超库位容量: 1 and the place when what lies in a place plus what the bill's scans bring there passes its capacity, else 0.
create procedure h_p_Kf_ICInventory_FIFO_Tmp_Check @HInterID bigint, @HBillType varchar(50)
as
declare @HSPID bigint, @HQty decimal(18,4)
set @HSPID = 0
select @HSPID = c.HSPID, @HQty = c.HMaxQty from Kf_StockPlaceCapacity c
where c.HMaxQty < isnull((select sum(k.HQty) from Kf_ICInventory k where k.HSPID = c.HSPID), 0)
  + (select isnull(sum(t.HQty), 0) from KF_PonderationBillMain_Temp t where t.HInterID = @HInterID and t.HBillType = @HBillType and t.HStockPlaceID = c.HSPID)
select case when @HSPID = 0 then 0 else 1 end HBack, case when @HSPID = 0 then '' else '库位' + ltrim(@HSPID) + '超库位容量' + ltrim(@HQty) + '！' end HBackRemark
GO
-- The stock of a barcode (in a warehouse and place; 0 = any).
create procedure h_p_KF_ICInventoryByBarCodeList @HBarCode varchar(200), @HWHID bigint, @HSPID bigint
as
select HBarCode, HMaterID, HBatchNo, HWHID, HSPID, HQty from Kf_ICInventory
where HBarCode = @HBarCode and (HWHID = @HWHID or @HWHID = 0) and (HSPID = @HSPID or @HSPID = 0) and HQty <> 0
GO
-- The stock of a material by barcode (in a warehouse; 0 = any).
create procedure h_p_KF_ICInventoryByMaterID @HMaterID bigint, @HWHID bigint = 0
as
select HBarCode, HMaterID, HBatchNo, HWHID, HSPID, HQty, HInDate from Kf_ICInventory
where HMaterID = @HMaterID and (HWHID = @HWHID or @HWHID = 0) and HQty <> 0
GO
-- A bill's scans summed by source line, material and batch, narrowed by the caller's condition (@sWhere: " and …").
create procedure h_p_KF_PonderationBillMain_TempList @HInterID bigint, @HBillType varchar(50), @sWhere varchar(2000) = ''
as
exec('select * from h_v_KF_PonderationBillMain_Temp_Sum where HInterID = ' + ltrim(@HInterID) + ' and HBillType = ''' + @HBillType + ''' ' + @sWhere)
GO
-- The scans of a bill type, by barcode and place, narrowed by the caller's condition.
create procedure h_p_KF_GetPonderationBillMain_TempList @HBillType varchar(50), @sWhere varchar(2000) = ''
as
exec('select * from h_v_KF_PonderationBillMain_Temp where HBillType = ''' + @HBillType + ''' ' + @sWhere)
GO
create procedure h_p_KF_GetPonderationBillMain_Audit_TempList @HBillType varchar(50), @sWhere varchar(2000) = ''
as
exec('select * from h_v_KF_PonderationBillMain_Audit_Temp where HBillType = ''' + @HBillType + ''' ' + @sWhere)
GO
-- 出库串换箱: for each scanned box, the boxes in stock of the same material and batch that were not scanned and can take its place.
create procedure h_p_KF_GetPonderationBillMain_TempList_ChangeBox @HBillType varchar(50), @sWhere varchar(2000) = ''
as
exec('select * from (select t.HInterID, t.HBillType, t.HBarCode, t.HMaterID, t.HBatchNo, t.HQty, k.HBarCode HChangeBarCode, k.HWHID, k.HSPID, k.HQty HChangeQty
  from h_v_KF_PonderationBillMain_Temp t join Kf_ICInventory k on k.HMaterID = t.HMaterID and k.HBatchNo = t.HBatchNo and k.HQty > 0
  where not exists (select 1 from KF_PonderationBillMain_Temp s where s.HInterID = t.HInterID and s.HBillType = t.HBillType and s.HBarCode = k.HBarCode)) a
  where HBillType = ''' + @HBillType + ''' ' + @sWhere)
GO
create procedure h_p_KF_GetPonderationBillMain_Audit_TempList_ChangeBox @HBillType varchar(50), @sWhere varchar(2000) = ''
as
exec('select * from (select t.HInterID, t.HBillType, t.HBarCode, t.HMaterID, t.HBatchNo, t.HQty, k.HBarCode HChangeBarCode, k.HWHID, k.HSPID, k.HQty HChangeQty
  from h_v_KF_PonderationBillMain_Audit_Temp t join Kf_ICInventory k on k.HMaterID = t.HMaterID and k.HBatchNo = t.HBatchNo and k.HQty > 0
  where not exists (select 1 from KF_PonderationBillMain_Audit_Temp s where s.HInterID = t.HInterID and s.HBillType = t.HBillType and s.HBarCode = k.HBarCode)) a
  where HBillType = ''' + @HBillType + ''' ' + @sWhere)
GO
-- Barcode stock lists, narrowed by the caller's condition on Kf_ICInventory: materials and their barcodes;
-- warehouse, place and batch of each material; the materials and barcodes in each place; the places with what they hold.
create procedure h_p_KF_ICInventory_BarCodeMater_Main @sWhere varchar(2000) = ''
as
exec('select HMaterID, HBarCode, sum(HQty) HQty from Kf_ICInventory where HQty <> 0 ' + @sWhere + ' group by HMaterID, HBarCode')
GO
create procedure h_p_KF_ICInventory_BarCodeMater_Sub @sWhere varchar(2000) = ''
as
exec('select HMaterID, HWHID, HSPID, HBatchNo, sum(HQty) HQty from Kf_ICInventory where HQty <> 0 ' + @sWhere + ' group by HMaterID, HWHID, HSPID, HBatchNo')
GO
create procedure h_p_KF_ICInventory_BarCodeSP_Sub @sWhere varchar(2000) = ''
as
exec('select HWHID, HSPID, HMaterID, HBarCode, sum(HQty) HQty from Kf_ICInventory where HQty <> 0 ' + @sWhere + ' group by HWHID, HSPID, HMaterID, HBarCode')
GO
create procedure h_p_KF_ICInventory_BarCodeSP_Main @sWhere varchar(2000) = ''
as
exec('select HWHID, HSPID, count(distinct HBarCode) HBarCodeCount, sum(HQty) HQty from Kf_ICInventory where HQty <> 0 ' + @sWhere + ' group by HWHID, HSPID')
GO
