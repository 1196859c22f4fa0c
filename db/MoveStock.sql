-- Stock bills (header Kf_ICStockBillMain, lines Kf_ICStockBillSub; the move-stock bill is type 1207), the system
-- parameters, the move requests, and the move-stock procedures: lines from scans, relations, the ERP copy, stock, checks.
create table Kf_ICStockBillMain (HInterID bigint primary key, HBillNo varchar(50), HBillType varchar(50), HBillSubType varchar(50),
  HDate datetime, HMainSourceBillType varchar(50), HYear int default 0, HPeriod int default 0, HBillStatus int default 1,
  HCheckItemNowID bigint default 0, HCheckItemNextID bigint default 0, HCheckFlowID bigint default 0, HRemark varchar(255),
  HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50), HMaker varchar(50), HMakeDate datetime,
  HUpDateDate datetime, HUpDater varchar(50), HCloseDate datetime, HCloseMan varchar(50), HCloseType bit default 0,
  HDeleteDate datetime, HDeleteMan varchar(50), HSupID bigint default 0, HWHID bigint default 0, HSCWHID bigint default 0,
  HEmpID bigint default 0, HManagerID bigint default 0, HSecManagerID bigint default 0, HKeeperID bigint default 0, HDeptID bigint default 0,
  HExplanation varchar(255), HInnerBillNo varchar(50), HAddress varchar(255), HLinkMan varchar(50), HLinkPhone varchar(50),
  HConveyCompID bigint default 0, HConveyTypeID bigint default 0, HConveyMoney decimal(18,2) default 0, HRedBlueFlag bit default 0)
GO
create table Kf_ICStockBillSub (HInterID bigint, HEntryID bigint, HSourceInterID bigint default 0, HSourceEntryID bigint default 0,
  HSourceBillType varchar(50), HSourceBillNo varchar(50), HRelationQty decimal(18,6) default 0, HRelationMoney decimal(18,2) default 0,
  HCloseMan varchar(50), HCloseType bit default 0, HEntryCloseDate datetime, HRemark varchar(255), HMaterID bigint default 0,
  HPropertyID bigint default 0, HSecUnitID bigint default 0, HSecUnitRate float default 0, HUnitID bigint default 0,
  HQtyMust decimal(18,6) default 0, HQty decimal(18,6) default 0, HPrice decimal(18,6) default 0, HMoney decimal(18,2) default 0,
  HWHID bigint default 0, HSCWHID bigint default 0, HSPID bigint default 0, HSCSPID bigint default 0, HPOOrderInterID bigint default 0,
  HPOOrderEntryID bigint default 0, HPOOrderBillNo varchar(50), HSeOrderInterID bigint default 0, HSeOrderEntryID bigint default 0,
  HSeOrderBillNo varchar(50), HBatchNo varchar(50))
GO
-- System parameters, one row, Y/N: move-stock bills checked on save; WMS barcode stock control; stock updated on save.
create table Xt_SystemParameter (Kf_MoveStockBill_AutoCheck varchar(10), WMS_ERPStockCtl varchar(10), Kf_SaveUpdateStock varchar(10))
GO
insert into Xt_SystemParameter (Kf_MoveStockBill_AutoCheck, WMS_ERPStockCtl, Kf_SaveUpdateStock) values ('N', 'N', 'N')
GO
-- Move request lines (bill type 1206): quantity linked by move-stock bills (HRelationQty), and quantity moved (HStockQty), added when a move-stock bill updates stock.
create table Kf_MoveStockRequestBillSub (HInterID bigint, HEntryID bigint, HQty decimal(18,6) default 0,
  HRelationQty decimal(18,6) default 0, HStockQty decimal(18,6) default 0)
GO
-- Instant stock by material, warehouse and batch.
create view h_v_KF_ICInventoryList as
select HMaterID, HWHID, HBatchNo as 批次, sum(HQty) as 即时库存 from Kf_ICInventory group by HMaterID, HWHID, HBatchNo
GO
-- Move-stock lines from the bill's scans (type 1207), one per material, batch, warehouses, places and source line; the scans kept as its barcodes.
create procedure h_p_Kf_MoveStockBillSub_Insert @HInterID bigint, @HBillNo varchar(50)
as
insert into Kf_ICStockBillSub (HInterID, HEntryID, HMaterID, HBatchNo, HWHID, HSPID, HSCWHID, HSCSPID, HQtyMust, HQty,
  HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo)
select @HInterID, row_number() over (order by min(HItemID)), HMaterID, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, sum(HQty), sum(HQty),
  HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = '1207'
group by HMaterID, HBatchNo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
exec h_p_Kf_ICStockBillSub_WMS_Insert @HInterID, '1207', @HBillNo
GO
-- From scans made against a sales out-stock bill.
create procedure h_p_Kf_MoveStockBillSub_Insert_SeOutStock @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_MoveStockBillSub_Insert @HInterID, @HBillNo
GO
-- From scans made against a move request; a bill saved again gets its lines anew, their quantity taken back from the request lines first.
create procedure h_p_Kf_MoveStockBillSub_Insert_MoveStockRequest @HInterID bigint, @HBillNo varchar(50)
as
update Kf_MoveStockRequestBillSub set HRelationQty = HRelationQty - s.HQty
from (select HSourceInterID, HSourceEntryID, sum(HQty) HQty from Kf_ICStockBillSub where HInterID = @HInterID group by HSourceInterID, HSourceEntryID) s
where Kf_MoveStockRequestBillSub.HInterID = s.HSourceInterID and Kf_MoveStockRequestBillSub.HEntryID = s.HSourceEntryID
delete from Kf_ICStockBillSub where HInterID = @HInterID
exec h_p_Kf_MoveStockBillSub_Insert @HInterID, @HBillNo
GO
-- Production BOM lines (K3 type 88) moved for: the moved quantity added.
create procedure h_p_Sc_UpDateMoveStockPPBomRelation_Add @HInterID bigint
as
update PPBomEntry set HMoveStockQty = HMoveStockQty + s.HQty
from (select HSourceInterID, HSourceEntryID, sum(HQty) HQty from Kf_ICStockBillSub where HInterID = @HInterID and HSourceBillType = '88' group by HSourceInterID, HSourceEntryID) s
where PPBomEntry.FInterID = s.HSourceInterID and PPBomEntry.FEntryID = s.HSourceEntryID
GO
-- Sales out-stock lines moved for: the moved quantity added to their linked quantity.
create procedure h_p_Xs_UpDateSeOutStockRelation_Add @HInterID bigint
as
update Xs_SeOutStockBillSub set HRelationQty = isnull(HRelationQty, 0) + s.HQty
from (select HSourceInterID, HSourceEntryID, sum(HQty) HQty from Kf_ICStockBillSub where HInterID = @HInterID group by HSourceInterID, HSourceEntryID) s
where Xs_SeOutStockBillSub.HInterID = s.HSourceInterID and Xs_SeOutStockBillSub.HEntryID = s.HSourceEntryID
GO
-- Move request lines moved for: the moved quantity added to their linked quantity.
create procedure h_p_Kf_UpDateMoveStockRequestRelation_Add @HInterID bigint
as
update Kf_MoveStockRequestBillSub set HRelationQty = HRelationQty + s.HQty
from (select HSourceInterID, HSourceEntryID, sum(HQty) HQty from Kf_ICStockBillSub where HInterID = @HInterID group by HSourceInterID, HSourceEntryID) s
where Kf_MoveStockRequestBillSub.HInterID = s.HSourceInterID and Kf_MoveStockRequestBillSub.HEntryID = s.HSourceEntryID
GO
-- The bill's copy in the ERP: a K3 move-stock bill (type 41) with the same number, unchecked, lines naming the bill's lines.
create procedure h_p_IFK3_ToERP_MoveStockBill_Insert @HInterID bigint, @HBillNo varchar(50), @HBillerID bigint
as
declare @FInterID int
set @FInterID = 0
exec GetICMaxNumOld 'ICStockBill', @FInterID output
insert into ICStockBill (FInterID, FBillNo, FBrNo, FTranType, FStatus, FROB, Fdate, FBillerID, FDCStockID, FSCStockID, FDeptID, FEmpID, FNote)
select @FInterID, @HBillNo, '0', 41, 0, 1, HDate, @HBillerID, HWHID, HSCWHID, HDeptID, HEmpID, HRemark from Kf_ICStockBillMain where HInterID = @HInterID
insert into ICStockBillEntry (FInterID, FEntryID, FItemID, FQty, FAuxQty, FBatchNo, FDCStockID, FSCStockID, FDCSPID,
  FSourceInterId, FSourceEntryID, FSourceTranType, FSourceBillNo)
select @FInterID, HEntryID, HMaterID, HQty, HQty, HBatchNo, HWHID, HSCWHID, HSPID, HInterID, HEntryID, 1207, @HBillNo
from Kf_ICStockBillSub where HInterID = @HInterID
GO
create procedure h_p_IFK3_ToERP_MoveStockBill_Insert_SeOutStock @HInterID bigint, @HBillNo varchar(50), @HBillerID bigint
as
exec h_p_IFK3_ToERP_MoveStockBill_Insert @HInterID, @HBillNo, @HBillerID
GO
-- K3's relation update for the bill's ERP copy.
create procedure h_p_IFK3_ToERP_MoveStockBill_UpdateBillRelateData @HInterID bigint
as
declare @FInterID bigint
set @FInterID = 0
select @FInterID = b.FInterID from ICStockBill b, Kf_ICStockBillMain m where m.HInterID = @HInterID and b.FTranType = 41 and b.FBillNo = m.HBillNo
exec p_UpdateBillRelateData 41, @FInterID, 'ICStockBill', 'ICStockBillEntry'
GO
create procedure h_p_IFK3_ToERP_MoveStockBill_UpdateBillRelateData_SeOutStock @HInterID bigint
as
exec h_p_IFK3_ToERP_MoveStockBill_UpdateBillRelateData @HInterID
GO
-- Checks the bill's ERP copy: checker, date and status 1.
create procedure h_p_IFK3_ToERP_MoveStockBill_Check @HInterID bigint, @HBillerID bigint
as
update ICStockBill set FStatus = 1, FCheckerID = @HBillerID, FCheckDate = convert(varchar(10), getdate(), 120)
where FTranType = 41 and FBillNo = (select HBillNo from Kf_ICStockBillMain where HInterID = @HInterID)
GO
-- The system parameter as set (first result set), then 1 when stock is updated on saving (Kf_SaveUpdateStock Y), else 0.
create procedure h_p_IFK3_SaveUpdateStock
as
select Kf_SaveUpdateStock from Xt_SystemParameter
select case when Kf_SaveUpdateStock = 'Y' then 1 else 0 end as HSaveUpdateStock from Xt_SystemParameter
GO
-- Moves the bill's barcodes in stock: out of the out-warehouse (HSCWhID), into the in-warehouse (HWhID); a barcode
-- without a row in either gets one (in the out-warehouse it goes below zero).
create procedure h_p_IFK3_ToERP_MoveStockBill_UpdateStock @HInterID bigint
as
insert into Kf_ICInventory (HBarCode, HMaterID, HWHID, HBatchNo, HQty)
select w.HBarCode, w.HMaterID, w.HWHID, isnull((select max(i.HBatchNo) from Kf_ICInventory i where i.HBarCode = w.HBarCode), ''), 0
from (select HBarCode, HMaterID, HWhID HWHID from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = '1207'
  union select HBarCode, HMaterID, HSCWhID from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = '1207') w
where not exists (select 1 from Kf_ICInventory i where i.HBarCode = w.HBarCode and i.HWHID = w.HWHID)
update Kf_ICInventory set HQty = HQty + isnull((select sum(w.HQty) from Kf_ICStockBillSub_WMS w where w.HInterID = @HInterID and w.HBillType = '1207'
  and w.HBarCode = Kf_ICInventory.HBarCode and w.HWhID = Kf_ICInventory.HWHID), 0) - isnull((select sum(w.HQty) from Kf_ICStockBillSub_WMS w
  where w.HInterID = @HInterID and w.HBillType = '1207' and w.HBarCode = Kf_ICInventory.HBarCode and w.HSCWhID = Kf_ICInventory.HWHID), 0)
where HBarCode in (select HBarCode from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = '1207')
GO
-- Move request lines (type 1206) the bill moves for: the moved quantity added.
create procedure h_p_IFK3_ToERP_MoveStockBill_UpdateOrderStock @HInterID bigint
as
update Kf_MoveStockRequestBillSub set HStockQty = HStockQty + s.HQty
from (select HSourceInterID, HSourceEntryID, sum(HQty) HQty from Kf_ICStockBillSub where HInterID = @HInterID and HSourceBillType = '1206' group by HSourceInterID, HSourceEntryID) s
where Kf_MoveStockRequestBillSub.HInterID = s.HSourceInterID and Kf_MoveStockRequestBillSub.HEntryID = s.HSourceEntryID
GO
-- 1 when no barcode of the bill has less than nothing in the warehouse it moves out of, else 0 and the barcode.
create procedure h_p_KF_ICInventoryBarCodeQtyCtrl @HInterID bigint
as
declare @HBarCode varchar(200)
set @HBarCode = ''
select top 1 @HBarCode = i.HBarCode from Kf_ICInventory i, Kf_ICStockBillSub_WMS w
where w.HInterID = @HInterID and w.HBillType = '1207' and i.HBarCode = w.HBarCode and i.HWHID = w.HSCWhID and i.HQty < 0
if @HBarCode <> '' select 0 as HBack, '条码' + @HBarCode + '库存不足！' as HRemark
else select 1 as HBack, '' as HRemark
GO
-- Whether the bill may be changed (@iType 1: it must be unchecked) or unchecked (@iType 2: it must be checked): Y/N and why.
create procedure h_p_Kf_ICStockBill_CheckKF @HInterID bigint, @iType int
as
declare @HBillStatus int
set @HBillStatus = 0
select @HBillStatus = HBillStatus from Kf_ICStockBillMain where HInterID = @HInterID
if @HBillStatus = 0 select 'N' as HBack, '单据不存在！' as HRemark
else if @iType = 1 and @HBillStatus = 2 select 'N' as HBack, '单据已审核，不能修改！' as HRemark
else if @iType = 2 and @HBillStatus <> 2 select 'N' as HBack, '单据未审核，不能反审核！' as HRemark
else select 'Y' as HBack, '' as HRemark
GO
