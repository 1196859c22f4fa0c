-- OBDAREX purchase stock-in (scans of bill type 1) and product stock-in (bill type 2): the K3 lines built from the scans,
-- the source bills' quantities, the check, the WMS status, and the product-in look-ups by barcode.
-- Purchase stock-in lines from a receiving notice: one line per material, warehouse, place, batch and source line.
create procedure h_p_Kf_POStockInBillSub_Insert_OBDAREX @HInterID bigint, @HBillNo varchar(50)
as
insert into ICStockBillEntry (FInterID, FEntryID, FItemID, FDCStockID, FDCSPID, FBatchNo, FQty, FAuxQty, FQtyMust,
  FSourceInterId, FSourceEntryID, FSourceTranType, FSourceBillNo)
select @HInterID, row_number() over (order by min(HItemID)), HMaterID, HWhID, HStockPlaceID, HBatchNo,
  sum(HQty), sum(HQty), sum(HQty), HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = '1'
group by HMaterID, HWhID, HStockPlaceID, HBatchNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
GO
-- Red (returned) purchase stock-in lines from a return notice: as above, quantities negative.
create procedure h_p_Kf_POStockInBillSub_Red_Insert_OBDAREX @HInterID bigint, @HBillNo varchar(50)
as
insert into ICStockBillEntry (FInterID, FEntryID, FItemID, FDCStockID, FDCSPID, FBatchNo, FQty, FAuxQty, FQtyMust,
  FSourceInterId, FSourceEntryID, FSourceTranType, FSourceBillNo)
select @HInterID, row_number() over (order by min(HItemID)), HMaterID, HWhID, HStockPlaceID, HBatchNo,
  -sum(HQty), -sum(HQty), -sum(HQty), HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = '1'
group by HMaterID, HWhID, HStockPlaceID, HBatchNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
GO
-- Purchase stock-in lines straight from purchase order lines: the source is also the order.
create procedure h_p_Kf_POStockInBillSub_Insert_OBDAREX_POOrder @HInterID bigint, @HBillNo varchar(50)
as
insert into ICStockBillEntry (FInterID, FEntryID, FItemID, FDCStockID, FDCSPID, FBatchNo, FQty, FAuxQty, FQtyMust,
  FSourceInterId, FSourceEntryID, FSourceTranType, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo)
select @HInterID, row_number() over (order by min(HItemID)), HMaterID, HWhID, HStockPlaceID, HBatchNo,
  sum(HQty), sum(HQty), sum(HQty), HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceInterID, HSourceEntryID, HSourceBillNo
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = '1'
group by HMaterID, HWhID, HStockPlaceID, HBatchNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
GO
create procedure h_p_Kf_POStockInBillSub_Red_Insert_OBDAREX_POOrder @HInterID bigint, @HBillNo varchar(50)
as
insert into ICStockBillEntry (FInterID, FEntryID, FItemID, FDCStockID, FDCSPID, FBatchNo, FQty, FAuxQty, FQtyMust,
  FSourceInterId, FSourceEntryID, FSourceTranType, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo)
select @HInterID, row_number() over (order by min(HItemID)), HMaterID, HWhID, HStockPlaceID, HBatchNo,
  -sum(HQty), -sum(HQty), -sum(HQty), HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceInterID, HSourceEntryID, HSourceBillNo
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = '1'
group by HMaterID, HWhID, HStockPlaceID, HBatchNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
GO
-- The notice lines carried in get the stock-in quantity added to what they have had stocked in (a return adds its returned quantity).
create procedure h_p_OBDAREX_UpdateBillRelateData_POStockIn_New @HInterID bigint
as
update POInStockEntry set FStockQty = FStockQty + s.FQty
from (select FSourceInterId, FSourceEntryID, sum(FQty) FQty from ICStockBillEntry where FInterID = @HInterID group by FSourceInterId, FSourceEntryID) s
where POInStockEntry.FInterID = s.FSourceInterId and POInStockEntry.FEntryID = s.FSourceEntryID
GO
create procedure h_p_OBDAREX_UpdateBillRelateData_POStockIn_Red_New @HInterID bigint
as
update POInStockEntry set FStockQty = FStockQty - s.FQty
from (select FSourceInterId, FSourceEntryID, sum(FQty) FQty from ICStockBillEntry where FInterID = @HInterID group by FSourceInterId, FSourceEntryID) s
where POInStockEntry.FInterID = s.FSourceInterId and POInStockEntry.FEntryID = s.FSourceEntryID
GO
-- The order lines carried in get the stock-in quantity added (a red bill's negative quantity takes it off).
create procedure h_p_OBDAREX_UpdateBillRelateData_POStockIn_New_POOrder @HInterID bigint
as
update POOrderEntry set FStockQty = FStockQty + s.FQty
from (select FOrderInterID, FOrderEntryID, sum(FQty) FQty from ICStockBillEntry where FInterID = @HInterID group by FOrderInterID, FOrderEntryID) s
where POOrderEntry.FInterID = s.FOrderInterID and POOrderEntry.FEntryID = s.FOrderEntryID
GO
create procedure h_p_OBDAREX_UpdateBillRelateData_POStockIn_Red_New_POOrder @HInterID bigint
as
exec h_p_OBDAREX_UpdateBillRelateData_POStockIn_New_POOrder @HInterID
GO
-- Checks (audits) the K3 stock bill: checker, date and status 1; a bill without lines is refused.
create procedure h_p_Kf_POStockInBill_Check_OBDAREX @HInterID bigint, @HCheckerID bigint
as
if not exists (select 1 from ICStockBillEntry where FInterID = @HInterID) raiserror('单据没有明细，不能审核！', 16, 1)
update ICStockBill set FStatus = 1, FCheckerID = @HCheckerID, FCheckDate = convert(varchar(10), getdate(), 120) where FInterID = @HInterID
GO
-- Product stock-in lines from the scans of bill type 2, one per material, warehouse, place, batch and production task.
create procedure h_p_Kf_ProdInBillSub_Insert_OBDAREX @HInterID bigint, @HBillNo varchar(50)
as
insert into ICStockBillEntry (FInterID, FEntryID, FItemID, FDCStockID, FDCSPID, FBatchNo, FQty, FAuxQty, FQtyMust,
  FICMOInterID, FICMOBillNo, FSourceInterId, FSourceEntryID, FSourceTranType, FSourceBillNo)
select @HInterID, row_number() over (order by min(HItemID)), HMaterID, HWhID, HStockPlaceID, HBatchNo,
  sum(HQty), sum(HQty), sum(HQty), HSourceInterID, HSourceBillNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = '2'
group by HMaterID, HWhID, HStockPlaceID, HBatchNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
GO
create procedure h_p_Kf_ProdInBillSub_Red_Insert_OBDAREX @HInterID bigint, @HBillNo varchar(50)
as
insert into ICStockBillEntry (FInterID, FEntryID, FItemID, FDCStockID, FDCSPID, FBatchNo, FQty, FAuxQty, FQtyMust,
  FICMOInterID, FICMOBillNo, FSourceInterId, FSourceEntryID, FSourceTranType, FSourceBillNo)
select @HInterID, row_number() over (order by min(HItemID)), HMaterID, HWhID, HStockPlaceID, HBatchNo,
  -sum(HQty), -sum(HQty), -sum(HQty), HSourceInterID, HSourceBillNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = '2'
group by HMaterID, HWhID, HStockPlaceID, HBatchNo, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo
GO
-- The production tasks get the stock-in quantity added to what they have had stocked in (a red bill takes it off).
create procedure h_p_OBDAREX_UpdateBillRelateData_ProdIn_New @HInterID bigint
as
update ICMO set FStockQty = FStockQty + s.FQty
from (select FICMOInterID, sum(FQty) FQty from ICStockBillEntry where FInterID = @HInterID group by FICMOInterID) s
where ICMO.FInterID = s.FICMOInterID
GO
create procedure h_p_Kf_ProdInBill_Check_OBDAREX @HInterID bigint, @HCheckerID bigint
as
exec h_p_Kf_POStockInBill_Check_OBDAREX @HInterID, @HCheckerID
GO
-- 2 and a message when a production task of the bill has had more stocked in than reported finished, else 1.
create procedure h_p_Kf_ProdInBill_CheckQty_OBDAREX @HInterID bigint
as
declare @FBillNo varchar(50)
set @FBillNo = ''
select top 1 @FBillNo = m.FBillNo from ICMO m, ICStockBillEntry e where e.FInterID = @HInterID and m.FInterID = e.FICMOInterID and m.FStockQty > m.FQtyFinish
if @FBillNo <> '' select 2 as HBack, '生产任务单' + @FBillNo + '累计入库数量超过汇报数量！' as HRemark
else select 1 as HBack, '' as HRemark
GO
-- Sets the status of the bill's kept barcodes (0: waiting to be posted to the ERP).
create procedure h_p_OBDAREX_ProductIn_Status_UPDate @HInterID bigint, @HStatus int, @HBillType varchar(50)
as
update Kf_ICStockBillSub_WMS set HStatus = @HStatus where HInterID = @HInterID and HBillType = @HBillType
GO
-- The product-in line of a barcode: its material, quantity, batch, price and amount.
create procedure h_p_Kf_ProductInInfoByBarCode @HBarCode varchar(200)
as
select HMaterID, HQty, HBatchNo, HPrice, HQty * HPrice as HAmount from Gy_BarCodeBill where HBarCode = @HBarCode
GO
-- The product stock-in barcodes with their K3 bill.
create view h_v_Kf_ProductInBill_OBDAREX as
select w.HInterID, b.FBillNo as HBillNo, b.Fdate as HDate, w.HBarCode, w.HMaterID, w.HWhID, w.HQty, w.HStatus, w.HSourceBillNo, w.HMaker
from Kf_ICStockBillSub_WMS w left join ICStockBill b on b.FInterID = w.HInterID where w.HBillType = '2'
GO
