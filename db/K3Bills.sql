-- K3 bills on the product side: the scanned (WMS) lines of K3 stock bills,
-- the web status of bills, the purchase order relation table, the purchase order views and the procedures the K3 bill
-- classes call.
-- Kf_ICStockBillSub_WMS: the scanned barcodes kept with a bill, by bill type (HBillType 1 purchase stock-in,
-- 2 product stock-in, 5 entrust stock-in, 1207 move stock); HStatus 0 = not yet posted to the ERP; HAuditFlag: found again by the audit.
create table Kf_ICStockBillSub_WMS (HItemID bigint identity(1,1) primary key, HInterID bigint, HEntryID bigint, HBillType varchar(50), HBillNo varchar(50),
  HMaterID bigint default 0, HProcID bigint default 0, HWhID bigint default 0, HSCWhID bigint default 0, HGroupID bigint default 0,
  HQty decimal(18,6) default 0, HBarCode varchar(200), HBatchNo varchar(50) default '', HAddr varchar(200), HMaker varchar(50), HMakeDate datetime,
  HSourceInterID bigint default 0, HSourceEntryID bigint default 0, HSourceBillType varchar(50), HSourceBillNo varchar(50),
  HSourceItemID bigint default 0, HStatus int default 0, HAuditFlag bit default 0)
GO
create table Web_BillStatus (HInterID bigint, HBillType bigint, HStatus varchar(20), HDate datetime)
GO
create table Cg_POOrderRelation_K3 (HInterID bigint, HEntryID bigint, HSourceInterID bigint, HSourceEntryID bigint, HQty decimal(18,6))
GO
create view h_v_K3_POOrderBillMain_View as
select o.FInterID as HInterID, o.FBillNo as HBillNo, o.Fdate as HDate, o.FExplanation as HExplanation, o.FSupplyID as HCusID, s.FName as HCusName,
  o.FCurrencyID as HCurID, c.FName as HCurName, o.FDeptID as HDeptID, d.FName as HDeptName, o.FEmpID as HEmpID, e.FName as HEmpName,
  o.FMangerID as HMangerID, m.FName as HMangerName, o.FSettleID as HSSID, t.FName as HSSName, o.FExchangeRate as HExRate, o.FFetchAdd as HAddress,
  o.FBillerID as HBillerID, b.FName as HBillerName, o.FCheckerID as HCheckerID, k.FName as HCheckerName, o.FCheckDate as HCheckDate
from POOrder o left join t_Item s on s.FItemID = o.FSupplyID left join t_Item c on c.FItemID = o.FCurrencyID left join t_Item d on d.FItemID = o.FDeptID
  left join t_Item e on e.FItemID = o.FEmpID left join t_Item m on m.FItemID = o.FMangerID left join t_Item t on t.FItemID = o.FSettleID
  left join t_User b on b.FUserID = o.FBillerID left join t_User k on k.FUserID = o.FCheckerID
where o.FTranType = 71
GO
create view h_v_K3_POOrderBillSub_View as
select e.FInterID as HInterID, e.FEntryID as HEntryID, e.FItemID as HMaterID, i.FNumber as HMaterNumber, i.FName as HMaterName, i.FModel as HMaterModel,
  e.FUnitID as HUnitID, u.FNumber as HUnitNumber, u.FName as HUnitName, e.Fauxqty as HQty, e.Fauxprice as HPrice, e.FAuxTaxPrice as HTaxPrice,
  e.Famount as HMoney, e.FTaxRate as HTaxRate, e.FTaxAmount as HTaxMoney, e.FAllAmount as HlineTotal, e.Fdate as HDate, e.Fnote as HRemark,
  e.FSourceInterId as HSourceInterID, e.FSourceEntryID as HSourceEntryID, e.FSourceTranType as HSourceBillType, e.FSourceBillNo as HSourceBillNo
from POOrderEntry e left join t_Item i on i.FItemID = e.FItemID left join t_MeasureUnit u on u.FMeasureUnitID = e.FUnitID
GO
-- 网上接受 / 拒绝：记下单据在网上的状态
create procedure h_p_Web_WebAccept @HInterID bigint, @HBillType bigint
as
delete from Web_BillStatus where HInterID = @HInterID and HBillType = @HBillType
insert into Web_BillStatus (HInterID, HBillType, HStatus, HDate) values (@HInterID, @HBillType, '接受', getdate())
GO
create procedure h_p_Web_WebRefuse @HInterID bigint, @HBillType bigint
as
delete from Web_BillStatus where HInterID = @HInterID and HBillType = @HBillType
insert into Web_BillStatus (HInterID, HBillType, HStatus, HDate) values (@HInterID, @HBillType, '拒绝', getdate())
GO
-- 采购订单递交采购申请：订单的申请来源行写入关联表
create procedure h_p_Cg_POOrderToUpdate_K3 @HInterID bigint
as
delete from Cg_POOrderRelation_K3 where HInterID = @HInterID
insert into Cg_POOrderRelation_K3 (HInterID, HEntryID, HSourceInterID, HSourceEntryID, HQty)
select FInterID, FEntryID, FSourceInterId, FSourceEntryID, FQty from POOrderEntry where FInterID = @HInterID and FSourceTranType = 70
GO
-- Keeps the scans of a bill (KF_PonderationBillMain_Temp, same HInterID and HBillType) as its barcodes, replacing earlier ones.
-- Called as (HInterID, HBillType, HBillNo) or (HInterID, HMainSourceInterID, HBillType, HBillNo): the latter keeps only the
-- scans of that source bill.
create procedure h_p_Kf_ICStockBillSub_WMS_Insert @HInterID bigint, @HArg2 varchar(50), @HArg3 varchar(50), @HArg4 varchar(50) = null
as
declare @HSourceInterID bigint, @HBillType varchar(50), @HBillNo varchar(50)
set @HSourceInterID = 0
set @HBillType = @HArg2
set @HBillNo = @HArg3
if @HArg4 is not null
begin
set @HSourceInterID = @HArg2
set @HBillType = @HArg3
set @HBillNo = @HArg4
end
delete from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = @HBillType
insert into Kf_ICStockBillSub_WMS (HInterID, HEntryID, HBillType, HBillNo, HMaterID, HProcID, HWhID, HSCWhID, HGroupID, HQty, HBarCode, HBatchNo, HAddr,
  HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceItemID)
select HInterID, HItemID, HBillType, @HBillNo, HMaterID, HProcID, HWhID, HSCWHID, HGroupID, HQty, HBarCode, HBatchNo, HAddr,
  HMaker, HMakeDate, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HItemID
from KF_PonderationBillMain_Temp where HInterID = @HInterID and HBillType = @HBillType and (@HSourceInterID = 0 or HSourceInterID = @HSourceInterID)
GO
-- 稽核：再次扫描的条码标记为已稽核；还有未稽核的条码则报错
create procedure h_p_Kf_ICStockBillSub_Audit_WMS_Insert @HInterID bigint, @HBillType varchar(50), @HBillNo varchar(50)
as
update Kf_ICStockBillSub_WMS set HAuditFlag = 1 where HInterID = @HInterID and HBillType = @HBillType
  and HBarCode in (select HBarCode from KF_PonderationBillMain_Audit_Temp where HInterID = @HInterID and HBillType = @HBillType)
if exists (select 1 from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = @HBillType and HAuditFlag = 0)
begin
raiserror('还有条码未稽核！', 16, 1)
return
end
GO
-- The K3 stock bill's lines, one per WMS line of the bill (@HROB -1: red, negative quantities); lines from purchase
-- orders (71) also name the order, lines from production tasks (85) the task.
create procedure h_p_Kf_ICStockBillSub_K3_Insert @HInterID bigint, @HBillNo varchar(50), @HBillType varchar(50), @HROB int
as
if not exists (select 1 from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = @HBillType and HBillNo = @HBillNo)
begin
raiserror('没有扫描记录！', 16, 1)
return
end
delete from ICStockBillEntry where FInterID = @HInterID
insert into ICStockBillEntry (FInterID, FEntryID, FBrNo, FItemID, FQty, FAuxQty, FDCStockID, FBatchNo, FSourceInterId, FSourceEntryID,
  FSourceTranType, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo, FICMOInterID, FICMOBillNo)
select HInterID, HEntryID, '0', HMaterID, HQty * @HROB, HQty * @HROB, HWhID, HBatchNo, HSourceInterID, HSourceEntryID,
  HSourceBillType, HSourceBillNo, case when HSourceBillType = '71' then HSourceInterID else 0 end, case when HSourceBillType = '71' then HSourceEntryID else 0 end,
  case when HSourceBillType = '71' then HSourceBillNo else '' end, case when HSourceBillType = '85' then HSourceInterID else 0 end,
  case when HSourceBillType = '85' then HSourceBillNo else '' end
from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = @HBillType
GO
-- 外购入库单：蓝字 / 红字分录（来自收料通知单或采购订单的扫描）
create procedure h_p_Kf_POStockInBillSub_Insert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '1', 1
GO
create procedure h_p_Kf_POStockInBillSub_Insert_K3_POOrder @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '1', 1
GO
create procedure h_p_Kf_POStockInBillSub_Red_Insert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '1', -1
GO
create procedure h_p_Kf_POStockInBillSub_Red_Insert_K3_POOrder @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '1', -1
GO
create procedure h_p_Kf_POStockInBillSub_Red_CheckInsert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '1', -1
GO
-- 外购入库单关联：收料通知单（72）的入库数量；不得超过通知数量
create procedure h_p_K3_UpdateBillRelateData_POStockIn @HInterID bigint
as
exec p_UpdateBillRelateData 1, @HInterID, 'ICStockBill', 'ICStockBillEntry'
if exists (select 1 from POInStockEntry s join ICStockBillEntry e on e.FSourceTranType = 72 and e.FSourceInterId = s.FInterID and e.FSourceEntryID = s.FEntryID
  where e.FInterID = @HInterID and s.FStockQty > s.FQty)
begin
raiserror('入库数量超过收料通知单数量！', 16, 1)
return
end
GO
-- 外购入库单关联：采购订单（71）的入库数量；不得超过订单数量
create procedure h_p_K3_UpdateBillRelateData_POStockInByCheck @HInterID bigint
as
exec p_UpdateBillRelateData 1, @HInterID, 'ICStockBill', 'ICStockBillEntry'
if exists (select 1 from POOrderEntry s join ICStockBillEntry e on e.FSourceTranType = 71 and e.FSourceInterId = s.FInterID and e.FSourceEntryID = s.FEntryID
  where e.FInterID = @HInterID and s.FStockQty > s.FQty)
begin
raiserror('入库数量超过采购订单数量！', 16, 1)
return
end
GO
create procedure h_p_K3_UpdateBillRelateData_POStockIn_New @HInterID bigint
as
exec h_p_K3_UpdateBillRelateData_POStockIn @HInterID
GO
create procedure h_p_K3_UpdateBillRelateData_POStockIn_Red_New @HInterID bigint
as
exec h_p_K3_UpdateBillRelateData_POStockIn @HInterID
GO
create procedure h_p_K3_UpdateBillRelateData_POStockIn_New_POOrder @HInterID bigint
as
exec h_p_K3_UpdateBillRelateData_POStockInByCheck @HInterID
GO
create procedure h_p_K3_UpdateBillRelateData_POStockIn_Red_New_POOrder @HInterID bigint
as
exec h_p_K3_UpdateBillRelateData_POStockInByCheck @HInterID
GO
-- 审核K3入库单：没有分录不能审核
create procedure h_p_Kf_POStockInBill_Check_K3 @HInterID bigint, @HCheckerID bigint
as
if not exists (select 1 from ICStockBillEntry where FInterID = @HInterID)
begin
raiserror('单据没有分录，不能审核！', 16, 1)
return
end
update ICStockBill set FCheckerID = @HCheckerID, FCheckDate = getdate(), FStatus = 1 where FInterID = @HInterID
GO
-- 委外加工入库单：蓝字 / 红字分录（来自委外订单的扫描）
create procedure h_p_Kf_EntrustInBillSub_Insert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '5', 1
GO
create procedure h_p_Kf_EntrustInBillSub_Red_Insert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '5', -1
GO
create procedure h_p_Kf_EntrustInBillSub_Red_Insert_K3_WWOrder @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '5', -1
GO
create procedure h_p_Kf_EntrustInBillSub_Red_CheckInsert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '5', -1
GO
-- 委外加工入库单关联：委外订单（1007105）的入库数量；不得超过订单数量
create procedure h_p_K3_UpdateBillRelateData_EntrustIn_New @HInterID bigint
as
exec p_UpdateBillRelateData 5, @HInterID, 'ICStockBill', 'ICStockBillEntry'
if exists (select 1 from ICSubContractEntry s join ICStockBillEntry e on e.FSourceTranType = 1007105 and e.FSourceInterId = s.FInterID and e.FSourceEntryID = s.FEntryID
  where e.FInterID = @HInterID and s.FStockQty > s.FQty)
begin
raiserror('入库数量超过委外订单数量！', 16, 1)
return
end
GO
create procedure h_p_K3_UpdateBillRelateData_EntrustIn_New_WWOrder @HInterID bigint
as
exec h_p_K3_UpdateBillRelateData_EntrustIn_New @HInterID
GO
create procedure h_p_K3_UpdateBillRelateData_EntrustIn_Red_New @HInterID bigint
as
exec h_p_K3_UpdateBillRelateData_EntrustIn_New @HInterID
GO
create procedure h_p_Kf_EntrustInBill_Check_K3 @HInterID bigint, @HCheckerID bigint
as
exec h_p_Kf_POStockInBill_Check_K3 @HInterID, @HCheckerID
GO
-- 委外加工入库单条码信息：没有该条码则不返回行（产品入库单的 h_p_Kf_ProductInInfoByBarCode 同样取自 Gy_BarCodeBill）
create procedure h_p_Kf_EntrustInInfoByBarCode @HBarCode varchar(200)
as
select HMaterID, HQty, HBatchNo, HPrice, HQty * HPrice as HAmount from Gy_BarCodeBill where HBarCode = @HBarCode
GO
-- 单据日期须在K3当前库存期间（t_SystemProfile IC CurrentYear / CurrentPeriod）或之后
create procedure h_p_WMS_CheckYearPeriod_K3 @HInterID bigint
as
declare @HDate datetime, @HYear int, @HPeriod int
select @HDate = Fdate from ICStockBill where FInterID = @HInterID
select @HYear = FValue from t_SystemProfile where FCategory = 'IC' and FKey = 'CurrentYear'
select @HPeriod = FValue from t_SystemProfile where FCategory = 'IC' and FKey = 'CurrentPeriod'
if year(@HDate) * 100 + month(@HDate) < @HYear * 100 + @HPeriod
begin
raiserror('单据日期所在期间已结账！', 16, 1)
return
end
GO
-- 产品入库单：蓝字 / 红字分录（来自生产任务单的扫描）
create procedure h_p_Kf_ProdInBillSub_Insert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '2', 1
GO
create procedure h_p_Kf_ProdInBillSub_Red_Insert_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '2', -1
GO
create procedure h_p_Kf_ProdInBillSub_Insert_CheckAdd_K3 @HInterID bigint, @HBillNo varchar(50)
as
exec h_p_Kf_ICStockBillSub_K3_Insert @HInterID, @HBillNo, '2', 1
GO
create procedure h_p_K3_UpdateBillRelateData_ProdInBill_Delete @HInterID bigint
as
delete from ICStockBillEntry where FInterID = @HInterID
GO
-- 产品入库单：源单类型为生产任务单（85），给出制单人时写入；生产任务单的入库数量
create procedure h_p_K3_UpdateBillRelateData_ProdIn_New @HInterID bigint, @HBillerID bigint = 0
as
update ICStockBill set FSelTranType = 85, FBillerID = case when @HBillerID = 0 then FBillerID else @HBillerID end where FInterID = @HInterID
exec p_UpdateBillRelateData 2, @HInterID, 'ICStockBill', 'ICStockBillEntry'
GO
create procedure h_p_Kf_ProdInBill_Check_K3 @HInterID bigint, @HCheckerID bigint
as
exec h_p_Kf_POStockInBill_Check_K3 @HInterID, @HCheckerID
GO
create procedure h_p_K3_ProductIn_Status_UPDate @HInterID bigint, @HStatus int, @HBillType varchar(50)
as
update Kf_ICStockBillSub_WMS set HStatus = @HStatus where HInterID = @HInterID and HBillType = @HBillType
GO
create view h_v_Kf_ProductInBill_K3 as
select w.HBarCode, w.HInterID, b.FBillNo as HBillNo, b.Fdate as HDate, w.HEntryID, w.HMaterID, w.HQty, w.HBatchNo, w.HWhID, w.HSourceInterID,
  w.HSourceBillNo, b.FCheckerID as HCheckerID
from Kf_ICStockBillSub_WMS w join ICStockBill b on b.FInterID = w.HInterID
where w.HBillType = '2'
GO
