-- Production bills: report (生产汇报单), station in/out and entrust in/out (进站/出站记录, 委外工序发出/接收), standard work quantity (模具产能表).
create table Sc_ICMOReportBillMain (HInterID bigint not null primary key, HBillNo varchar(50), HDate datetime, HYear bigint, HPeriod bigint,
  HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(200), HBillStatus int, HBillType varchar(10), HBillSubType varchar(10),
  HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50),
  HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime, HDeleteMan varchar(50),
  HDeptID bigint, HDeptNumber varchar(50), HEmpID bigint, HEmpNumber varchar(50), HGroupID bigint, HCheckType varchar(20), HWorkShift varchar(20))
GO
create table Sc_ICMOReportBillSub (HInterID bigint not null, HEntryID bigint not null, HSourceInterID bigint, HSourceEntryID bigint, HSourceBillType varchar(10), HSourceBillNo varchar(50),
  HRelationQty decimal(18,4), HRelationMoney decimal(18,4), HCloseMan varchar(50), HCloseType bit, HEntryCloseDate datetime, HRemark varchar(200),
  HWorkerID bigint, HWorkerNumber varchar(50), HSourceID bigint, HMaterID bigint, HMaterNumber varchar(50), HUnitID bigint, HUnitNumber varchar(50), HTimes float,
  HQty decimal(18,4), HQtyMust decimal(18,4), HBadCount decimal(18,4), HWasterQty decimal(18,4),
  HSeOrderInterID bigint, HSeOrderEntryID bigint, HSeOrderBillNo varchar(50), HICMOInterID bigint, HICMOBillNo varchar(50), HBarCode varchar(100))
GO
-- 条码：HInitQty 为打印数量；汇报后 HQty 为累计汇报数量，HReadyQty 为最近一次汇报数量
create table Gy_BarCodeBill (HBarCode varchar(100) not null primary key, HBarCodeStatus varchar(20), HICMOInterID bigint, HICMOBillNo varchar(50), HMaterID bigint,
  HInitQty decimal(18,4), HQty decimal(18,4), HReadyQty decimal(18,4) default 0, HBatchNo varchar(50), HPrice decimal(18,6) default 0)
GO
create table Sc_StationInBillMain (HInterID bigint not null primary key, HBillNo varchar(50), HDate datetime, HYear bigint, HPeriod bigint,
  HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(200), HBillStatus int, HBillType varchar(10), HBillSubType varchar(10),
  HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50),
  HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime, HDeleteMan varchar(50),
  HPrintQty int, HSupID bigint, HQty decimal(18,4), HPrice decimal(18,4), HMoney decimal(18,4), HICMOInterID bigint, HICMOBillNo varchar(50),
  HProcPlanInterID bigint, HProcPlanEntryID bigint, HProcPlanBillNo varchar(50), HProcExchInterID bigint, HProcExchEntryID bigint, HProcExchBillNo varchar(50),
  HMaterID bigint, HProcID bigint, HICMOQty decimal(18,4), HPlanQty decimal(18,4), HStationInTime datetime, HSourceID bigint, HGroupID bigint, HDeptID bigint, HEmpID bigint,
  HReportType varchar(20), HBarCode varchar(100), HAddr varchar(100), HBarCodeMaker varchar(50), HBarCodeMakeDate datetime)
GO
create table Sc_StationInBillSub (HInterID bigint not null, HEntryID bigint not null)
GO
create table Sc_StationOutBillMain (HInterID bigint not null primary key, HBillNo varchar(50), HDate datetime, HYear bigint, HPeriod bigint,
  HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(200), HBillStatus int, HBillType varchar(10), HBillSubType varchar(10),
  HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50),
  HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime, HDeleteMan varchar(50),
  HPrintQty int, HSupID bigint, HQty decimal(18,4), HPrice decimal(18,4), HMoney decimal(18,4), HICMOInterID bigint, HICMOBillNo varchar(50),
  HProcPlanInterID bigint, HProcPlanEntryID bigint, HProcPlanBillNo varchar(50), HProcExchInterID bigint, HProcExchEntryID bigint, HProcExchBillNo varchar(50),
  HMaterID bigint, HProcID bigint, HICMOQty decimal(18,4), HPlanQty decimal(18,4), HStationOutTime datetime, HSourceID bigint, HGroupID bigint, HDeptID bigint, HEmpID bigint,
  HReportType varchar(20), HBarCode varchar(100), HAddr varchar(100), HBarCodeMaker varchar(50), HBarCodeMakeDate datetime)
GO
create table Sc_StationOutBillSub (HInterID bigint not null, HEntryID bigint not null)
GO
-- 工序流转卡：进站/出站记录按流转卡号取任务单、物料与各道工序
create table Sc_ProcessExchangeBillMain (HInterID bigint not null primary key, HBillNo varchar(50), HICMOInterID bigint, HICMOBillNo varchar(50), HMaterID bigint, HICMOQty decimal(18,4))
GO
create table Sc_ProcessExchangeBillSub (HInterID bigint not null, HEntryID bigint not null, HProcID bigint, HPlanQty decimal(18,4))
GO
create table Sc_StdWorkQtyBillMain (HInterID bigint not null primary key, HBillNo varchar(50), HDate datetime, HYear bigint, HPeriod bigint,
  HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(200), HBillStatus int, HBillType varchar(10), HBillSubType varchar(10),
  HMaker varchar(50), HMakeDate datetime, HUpDateDate datetime, HUpDater varchar(50), HBackDate datetime, HBacker varchar(50), HCheckDate datetime, HChecker varchar(50),
  HCloseDate datetime, HCloseMan varchar(50), HDeleteDate datetime, HDeleteMan varchar(50),
  HICMOInterID bigint, HICMOBillNo varchar(50), HCycle float, HOutput float, HStdQty float, HSourceID bigint, HGroupID bigint, HMaterID bigint)
GO
create table Sc_StdWorkQtyBillSub (HInterID bigint not null, HEntryID bigint not null)
GO
-- 汇报单明细（接口）：HSumQty 为该任务单合格未删除汇报的累计数量
create view h_v_IF_ICMOReportBillList as
select a.HInterID as hmainid, b.HEntryID as hsubid, a.HBillNo, a.HDate, a.HCheckType, a.HWorkShift, a.HEmpID, a.HGroupID, a.HDeptID, a.HMaker, a.HDeleteMan,
  b.HICMOInterID, b.HICMOBillNo, b.HSourceInterID, b.HMaterID, b.HBarCode, b.HQty,
  (select sum(s.HQty) from Sc_ICMOReportBillSub s inner join Sc_ICMOReportBillMain m on s.HInterID = m.HInterID
    where s.HICMOInterID = b.HICMOInterID and m.HCheckType = '合格' and isnull(m.HDeleteMan, '') = '') as HSumQty
from Sc_ICMOReportBillMain a inner join Sc_ICMOReportBillSub b on a.HInterID = b.HInterID
GO
create view h_v_Sc_ICMOReportBillList as
select a.HInterID as hmainid, b.HEntryID as hsubid, a.HBillNo as 单据号, a.HDate as 日期, a.HCheckType as 检验结果, a.HWorkShift as 班次,
  b.HSourceInterID as 源单主内码, b.HSourceEntryID as 源单子内码, b.HSourceBillNo as 源单号, b.HICMOBillNo as 任务单号, b.HMaterID as 物料内码,
  b.HBarCode as 条码, b.HQty as 汇报数量, a.HMaker as 制单人, a.HMakeDate as 制单日期, a.HChecker as 审核人, a.HDeleteMan as 删除人
from Sc_ICMOReportBillMain a inner join Sc_ICMOReportBillSub b on a.HInterID = b.HInterID
GO
create view h_v_Sc_StdWorkQtyBill as
select HInterID as hmainid, HBillNo as 单据号, HDate as 日期, HMaterID, HICMOInterID, HICMOBillNo as 任务单号, HSourceID, HGroupID,
  HCycle as 周期, HOutput as 产出, HStdQty as 标准产能, HMaker as 制单人, HChecker as 审核人
from Sc_StdWorkQtyBillMain
GO
-- 按任务单生成汇报单明细：该任务单下尚未汇报的条码各一行，数量取条码数量
create procedure h_p_Sc_ICMOReportBillSub_Insert @HInterID bigint, @HICMOInterID bigint, @HBillNo varchar(50)
as
if exists (select 1 from Sc_ICMOReportBillMain where HBillNo = @HBillNo)
  raiserror('单据号重复！', 16, 1)
insert into Sc_ICMOReportBillSub (HInterID, HEntryID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HMaterID, HQty, HQtyMust, HICMOInterID, HICMOBillNo, HBarCode)
select @HInterID, (select count(*) from Gy_BarCodeBill c where c.HICMOInterID = b.HICMOInterID and c.HBarCode <= b.HBarCode), b.HICMOInterID, 0, '85', b.HICMOBillNo,
  b.HMaterID, b.HQty, b.HInitQty, b.HICMOInterID, b.HICMOBillNo, b.HBarCode
from Gy_BarCodeBill b where b.HICMOInterID = @HICMOInterID and isnull(b.HBarCodeStatus, '') <> '汇报'
GO
-- 判断条码：第一列 >= 2 为错误，第二列为信息
create procedure h_p_Sc_ICMOReportBill_Check @HInterID bigint, @HMaker varchar(50)
as
if not exists (select 1 from Sc_ICMOReportBillSub where HInterID = @HInterID)
begin
  select 2 as HBack, '没有可汇报的条码！' as HBackMsg
  return
end
if exists (select 1 from Sc_ICMOReportBillSub a inner join Gy_BarCodeBill b on a.HBarCode = b.HBarCode where a.HInterID = @HInterID and b.HQty > b.HInitQty)
begin
  select 2 as HBack, '条码汇报数量超过条码数量！' as HBackMsg
  return
end
select 0 as HBack, '' as HBackMsg
GO
-- 按汇报单内码取明细（第一结果集），再取状态（第二结果集）：HBack 非 0 时 HBackMsg 为不能使用的原因
create procedure h_p_Sc_CheckICMOReportBill @HInterID varchar(50)
as
select a.HInterID, a.HBillNo, a.HCheckType, b.HEntryID, b.HICMOInterID, b.HICMOBillNo, b.HMaterID, b.HBarCode, b.HQty
from Sc_ICMOReportBillMain a inner join Sc_ICMOReportBillSub b on a.HInterID = b.HInterID
where a.HInterID = @HInterID order by b.HEntryID
select case when isnull(HDeleteMan, '') <> '' then 1 else 0 end as HBack,
  case when isnull(HDeleteMan, '') <> '' then '汇报单已删除！' else '' end as HBackMsg
from Sc_ICMOReportBillMain where HInterID = @HInterID
GO
-- 拆分汇报单：以源汇报单表头和该条码的明细生成新汇报单，数量与检验结果取参数
create procedure h_p_Sc_CaiICMOReportBill @HBarCode varchar(100), @HInterID bigint, @HQty decimal(18,4), @HCheckType varchar(20), @HBillNo varchar(50), @HSourceInterID bigint
as
insert into Sc_ICMOReportBillMain (HBillType, HBillSubType, HInterID, HBillNo, HDate, HMaker, HMakeDate, HYear, HPeriod, HRemark, HEmpID, HGroupID, HDeptID, HCheckType, HWorkShift)
select HBillType, HBillSubType, @HInterID, @HBillNo, getdate(), HMaker, getdate(), HYear, HPeriod, HRemark, HEmpID, HGroupID, HDeptID, @HCheckType, HWorkShift
from Sc_ICMOReportBillMain where HInterID = @HSourceInterID
insert into Sc_ICMOReportBillSub (HInterID, HEntryID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HMaterID, HQty, HQtyMust, HICMOInterID, HICMOBillNo, HBarCode)
select @HInterID, HEntryID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo, HMaterID, @HQty, HQtyMust, HICMOInterID, HICMOBillNo, HBarCode
from Sc_ICMOReportBillSub where HInterID = @HSourceInterID and HBarCode = @HBarCode
select HInterID, HBillNo, HCheckType from Sc_ICMOReportBillMain where HInterID = @HInterID
GO
-- 按流转卡号取流转卡各道工序，列名同进站/出站记录
create procedure h_p_Sc_ProcessExchangeBill @HBillNo varchar(50)
as
select a.HInterID as HProcExchInterID, b.HEntryID as HProcExchEntryID, a.HBillNo as HProcExchBillNo, a.HICMOInterID, a.HICMOBillNo, a.HMaterID, a.HICMOQty,
  b.HProcID, b.HPlanQty
from Sc_ProcessExchangeBillMain a inner join Sc_ProcessExchangeBillSub b on a.HInterID = b.HInterID
where a.HBillNo = @HBillNo order by b.HEntryID
GO
-- PDA 录入标准产能：同一任务单、生产资源、班组当天只录一次
create procedure h_p_Sc_StdWorkQtyBill_Check @HInterID bigint, @HMaker varchar(50), @HICMOBillNo varchar(50), @HSourceID bigint, @HGroupID bigint, @HDate datetime
as
if exists (select 1 from Sc_StdWorkQtyBillMain where HInterID <> @HInterID and HICMOBillNo = @HICMOBillNo and HSourceID = @HSourceID and HGroupID = @HGroupID
    and convert(varchar(10), HDate, 120) = convert(varchar(10), @HDate, 120))
  raiserror('该任务单在此生产资源、班组当天已录入标准产能！', 16, 1)
GO
