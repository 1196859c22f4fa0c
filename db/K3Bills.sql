-- K3 bills on the product side: barcodes of K3 materials, the PDA's scans, the scanned (WMS) lines of K3 stock bills,
-- the web status of bills, the purchase order relation table, the purchase order views and the procedures the K3 bill
-- classes call.
create table Kf_BarCode_K3 (HBarCode varchar(100) primary key, HMaterID bigint default 0, HBatchNo varchar(50) default '', HQty decimal(18,6) default 0,
  HPrice decimal(18,6) default 0, HAmount decimal(18,2) default 0, HSourceInterID bigint default 0, HSourceEntryID bigint default 0,
  HSourceBillType varchar(50) default '', HSourceBillNo varchar(50) default '')
GO
-- One row per barcode the PDA scanned for a bill number, before the bill is saved.
create table Kf_ICStockBillSub_Temp (HItemID bigint identity(1,1) primary key, HBillNo varchar(50), HBillType varchar(50), HBarCode varchar(100),
  HWhID bigint default 0, HMaker varchar(50) default '')
GO
create table Kf_ICStockBillSub_WMS (HItemID bigint identity(1,1) primary key, HInterID bigint, HEntryID bigint, HBillType varchar(50), HBillNo varchar(50),
  HMaterID bigint default 0, HProcID bigint default 0, HWhID bigint default 0, HGroupID bigint default 0, HQty decimal(18,6) default 0,
  HBarCode varchar(100), HBatchNo varchar(50) default '', HAddr varchar(100) default '', HMaker varchar(50) default '', HMakeDate datetime,
  HSourceInterID bigint default 0, HSourceEntryID bigint default 0, HSourceBillType varchar(50) default '', HSourceBillNo varchar(50) default '',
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
-- The bill's scans become its WMS lines (material, quantity, batch and source from the barcode). Called as
-- (HInterID, HBillType, HBillNo) or (HInterID, HMainSourceInterID, HBillType, HBillNo): the latter keeps only the
-- barcodes of that source bill.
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
insert into Kf_ICStockBillSub_WMS (HInterID, HEntryID, HBillType, HBillNo, HMaterID, HWhID, HQty, HBarCode, HBatchNo, HMaker, HMakeDate,
  HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HSourceItemID)
select @HInterID, (select count(*) from Kf_ICStockBillSub_Temp p where p.HBillNo = t.HBillNo and p.HBillType = t.HBillType and p.HItemID <= t.HItemID),
  @HBillType, @HBillNo, b.HMaterID, t.HWhID, b.HQty, t.HBarCode, b.HBatchNo, t.HMaker, getdate(), b.HSourceInterID, b.HSourceEntryID,
  b.HSourceBillType, b.HSourceBillNo, t.HItemID
from Kf_ICStockBillSub_Temp t join Kf_BarCode_K3 b on b.HBarCode = t.HBarCode
where t.HBillNo = @HBillNo and t.HBillType = @HBillType and (@HSourceInterID = 0 or b.HSourceInterID = @HSourceInterID)
if not exists (select 1 from Kf_ICStockBillSub_WMS where HInterID = @HInterID and HBillType = @HBillType)
begin
raiserror('没有扫描记录！', 16, 1)
return
end
GO
-- 稽核：再次扫描的条码标记为已稽核；还有未稽核的条码则报错
create procedure h_p_Kf_ICStockBillSub_Audit_WMS_Insert @HInterID bigint, @HBillType varchar(50), @HBillNo varchar(50)
as
update Kf_ICStockBillSub_WMS set HAuditFlag = 1 where HInterID = @HInterID and HBillType = @HBillType
  and HBarCode in (select HBarCode from Kf_ICStockBillSub_Temp where HBillNo = @HBillNo and HBillType = @HBillType)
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
insert into ICStockBillEntry (FInterID, FEntryID, HEntryID, FBrNo, FItemID, FQty, FAuxQty, FDCStockID, FBatchNo, FSourceInterId, FSourceEntryID,
  FSourceTranType, FSourceBillNo, FOrderInterID, FOrderEntryID, FOrderBillNo, FICMOInterID, FICMOBillNo)
select HInterID, HEntryID, HEntryID, '0', HMaterID, HQty * @HROB, HQty * @HROB, HWhID, HBatchNo, HSourceInterID, HSourceEntryID,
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
