-- Office, cost, tool, contract and sales-out bills: headers (…Main) and lines (…Sub) keyed by HInterID.
create table CB_ChangeMoneyBillMain (HInterID bigint not null primary key, HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HDate datetime, HBillNo varchar(50),
 HBillStatus int, HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(500), HBacker varchar(50), HBackDate datetime, HBackRemark varchar(500),
 HMaker varchar(50), HMakeDate datetime, HChecker varchar(50), HCheckDate datetime, HUpDater varchar(50), HUpDateDate datetime, HCloseMan varchar(50), HCloseDate datetime, HCloseType bit,
 HDeleteMan varchar(50), HDeleteDate datetime, HMainSourceBillType varchar(50), HMainSourceInterID bigint, HMainSourceEntryID bigint, HMainSourceBillNo varchar(50), HPrintQty int default 0,
 HSupID bigint, HWHID bigint, HSCWHID bigint, HEmpID bigint, HManagerID bigint, HSecManagerID bigint, HKeeperID bigint, HDeptID bigint, HExplanation varchar(500), HInnerBillNo varchar(50))
GO
create table CB_ChangeMoneyBillSub (HInterID bigint not null, HEntryID bigint not null, HBillNo_bak varchar(50), HCloseMan varchar(50), HEntryCloseDate datetime, HCloseType bit, HRemark varchar(500),
 HSourceInterID bigint, HSourceEntryID bigint, HSourceBillNo varchar(50), HSourceBillType varchar(50), HRelationQty decimal(18,6), HRelationMoney decimal(18,6),
 HMaterID bigint, HUnitID bigint, HQty decimal(18,6), HQtyMust decimal(18,6), HPrice decimal(18,6), HMoney decimal(18,6), HWHID bigint, HSCWHID bigint, HSPID bigint, HSCSPID bigint, HBatchNo varchar(50))
GO
create table Gy_CheckToolsFileMain (HInterID bigint not null primary key, HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HDate datetime, HBillNo varchar(50),
 HBillStatus int, HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(500), HBacker varchar(50), HBackDate datetime,
 HMaker varchar(50), HMakeDate datetime, HChecker varchar(50), HCheckDate datetime, HUpDater varchar(50), HUpDateDate datetime, HCloseMan varchar(50), HCloseDate datetime,
 HDeleteMan varchar(50), HDeleteDate datetime, HCheckToolsNumber varchar(50), HCheckToolsNo varchar(50), HName varchar(200), HModel varchar(200), HModel2 varchar(200),
 HBarCode varchar(100), HSubjoin varchar(200), HSubjoin2 varchar(200), HSubjoin3 varchar(200), HPICNo varchar(100), HMaterID bigint, HMaterNumber varchar(50),
 HCheckToolsType bigint, HUnitID bigint, HSecUnitID bigint, HSecUnitRate float, HInComDate datetime, HOutComDate datetime, HOutComNo varchar(50), HDeptID bigint,
 HBatchNo varchar(50), HSupID bigint, HSupNumber varchar(50), HPrintQty int default 0, HCheckToolsStatus varchar(50), HWhID bigint, HVersion varchar(50), HSPGroupID bigint,
 HSPID bigint, HDesignLife float, HUseLife float, HLeaveLife float, HProdQty decimal(18,6), HProdWeight decimal(18,6))
GO
create table Gy_CheckToolsFileSub (HInterID bigint not null)
GO
create table OA_EmpMinMessage (HItemID bigint identity(1,1) primary key, HDate datetime, HSendMan varchar(50), HReceiveMan varchar(50), HDescription varchar(2000),
 HBillType varchar(50), HBillStatus int, HReadFlag bit, HSystemFlag bit)
GO
create table OA_ManagerEmailMain (HInterID bigint not null primary key, HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HDate datetime, HBillNo varchar(50),
 HBillStatus int, HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(500), HBacker varchar(50), HBackDate datetime,
 HMaker varchar(50), HMakeDate datetime, HChecker varchar(50), HCheckDate datetime, HUpDater varchar(50), HUpDateDate datetime, HCloseMan varchar(50), HCloseDate datetime, HCloseType bit,
 HDeleteMan varchar(50), HDeleteDate datetime, HPhone varchar(50), HContext varchar(2000), HDescription varchar(2000))
GO
create table OA_ManagerEmailSub (HInterID bigint not null, HEntryID bigint not null, HSourceInterID bigint, HSourceEntryID bigint, HSourceBillType varchar(50), HSourceBillNo varchar(50),
 HRelationQty decimal(18,6), HRelationMoney decimal(18,6), HCloseMan varchar(50), HCloseType bit, HEntryCloseDate datetime, HRemark varchar(500))
GO
create table Pay_SubsidyChangeBillMain (HInterID bigint not null primary key, HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HDate datetime, HBillNo varchar(50),
 HBillStatus int, HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(500), HBacker varchar(50), HBackDate datetime,
 HMaker varchar(50), HMakeDate datetime, HChecker varchar(50), HCheckDate datetime, HUpDater varchar(50), HUpDateDate datetime, HCloseMan varchar(50), HCloseDate datetime, HCloseType bit,
 HDeleteMan varchar(50), HDeleteDate datetime, HChangeReason varchar(500), HAddFlag varchar(10), HMoney decimal(18,6), HDiscount decimal(18,6), HCash decimal(18,6), HWriteFlag bit)
GO
create table Pay_SubsidyChangeBillSub (HInterID bigint not null, HEntryID bigint not null, HSourceInterID bigint, HSourceEntryID bigint, HSourceBillType varchar(50), HSourceBillNo varchar(50),
 HRelationQty decimal(18,6), HRelationMoney decimal(18,6), HCloseMan varchar(50), HCloseType bit, HEntryCloseDate datetime, HRemark varchar(500))
GO
create table Sc_CheckToolsRepairCheckBillMain (HInterID bigint not null primary key, HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HDate datetime, HBillNo varchar(50),
 HBillStatus int, HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(500), HBacker varchar(50), HBackDate datetime,
 HMaker varchar(50), HMakeDate datetime, HChecker varchar(50), HCheckDate datetime, HUpDater varchar(50), HUpDateDate datetime, HCloseMan varchar(50), HCloseDate datetime,
 HDeleteMan varchar(50), HDeleteDate datetime, HCheckToolsID bigint, HCheckBeginDate datetime, HCheckResult varchar(500), HEmpID bigint, HManagerID bigint, HDeptID bigint,
 HExplanation varchar(500), HInnerBillNo varchar(50))
GO
create table Sc_CheckToolsRepairCheckBillSub (HInterID bigint not null, HEntryID bigint not null, HSourceInterID bigint, HSourceEntryID bigint, HSourceBillType varchar(50), HSourceBillNo varchar(50),
 HRelationQty decimal(18,6), HRelationMoney decimal(18,6), HCloseMan varchar(50), HCloseType bit, HEntryCloseDate datetime, HRemark varchar(500),
 HRepairCheckID bigint, HRepairCheckContent varchar(500), HManagerID bigint)
GO
create table Sc_MouldPOContractBillMain (HInterID bigint not null primary key, HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HDate datetime, HBillNo varchar(50),
 HBillStatus int, HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(500), HBacker varchar(50), HBackDate datetime, HBackRemark varchar(500),
 HMaker varchar(50), HMakeDate datetime, HChecker varchar(50), HCheckDate datetime, HUpDater varchar(50), HUpDateDate datetime, HCloseMan varchar(50), HCloseDate datetime, HCloseType bit,
 HDeleteMan varchar(50), HDeleteDate datetime, HMainSourceBillType varchar(50), HMainSourceInterID bigint, HMainSourceEntryID bigint, HMainSourceBillNo varchar(50), HPrintQty int default 0,
 HContractName varchar(200), HDeptID bigint, HEmpID bigint, HSupID bigint, HCurID bigint, HPlanEndDate datetime, HAnalyse varchar(500), HKeyAolve varchar(500), HPlanResult varchar(500),
 HAdvice varchar(500), HMouldNo varchar(50), HName varchar(200), HModel varchar(200), HModel2 varchar(200), HQty decimal(18,6), HPrice decimal(18,6), HMoney decimal(18,6),
 HDesignLife decimal(18,6), HExplanation varchar(500), HInnerBillNo varchar(50))
GO
create table Sc_MouldPOContractBillSub (HInterID bigint not null)
GO
create table Xs_SeOutStockBillMain (HInterID bigint not null primary key, HYear int, HPeriod int, HBillType varchar(50), HBillSubType varchar(50), HDate datetime, HBillNo varchar(50),
 HBillStatus int, HCheckItemNowID bigint, HCheckItemNextID bigint, HCheckFlowID bigint, HRemark varchar(500), HBacker varchar(50), HBackDate datetime,
 HMaker varchar(50), HMakeDate datetime, HChecker varchar(50), HCheckDate datetime, HUpDater varchar(50), HUpDateDate datetime, HCloseMan varchar(50), HCloseDate datetime, HCloseType bit,
 HDeleteMan varchar(50), HDeleteDate datetime, HPrintQty int default 0, HAddress varchar(200), HSSID bigint, HCusID bigint, HWHID bigint, HCurID bigint, HExRate float, HEmpID bigint,
 HManagerID bigint, HDeptID bigint, HExplanation varchar(500), HInnerBillNo varchar(50), HLinkMan varchar(50), HLinkPhone varchar(50), HDFflag bit, HConveyCompID bigint,
 HConveyTypeID bigint, HConveyMoney decimal(18,6))
GO
create table Xs_SeOutStockBillSub (HInterID bigint not null, HEntryID bigint not null, HSourceInterID bigint, HSourceEntryID bigint, HSourceBillType varchar(50), HSourceBillNo varchar(50),
 HRelationQty decimal(18,6), HRelationMoney decimal(18,6), HCloseMan varchar(50), HCloseType bit, HEntryCloseDate datetime, HRemark varchar(500), HMaterID bigint, HUnitID bigint,
 HQty decimal(18,6), HPrice decimal(18,6), HMoney decimal(18,6), HWHID bigint, HSeOrderInterID bigint, HSeOrderEntryID bigint, HSeOrderBillNo varchar(50))
GO
-- Sales-order lines: HRelationQty is the quantity already on delivery notices.
create table Xs_SeOrderBillSub (HInterID bigint not null, HEntryID bigint not null, HMaterID bigint, HQty decimal(18,6), HRelationQty decimal(18,6) default 0)
GO
-- Adds a delivery notice's line quantities to the sales-order lines they come from (after its lines are saved).
create procedure h_p_Xs_UpDateSeOrderRelation_Add @HInterID bigint
as
update Xs_SeOrderBillSub set HRelationQty = isnull(HRelationQty, 0) + (select sum(s.HQty) from Xs_SeOutStockBillSub s
 where s.HInterID = @HInterID and s.HSeOrderInterID = Xs_SeOrderBillSub.HInterID and s.HSeOrderEntryID = Xs_SeOrderBillSub.HEntryID)
where exists (select 1 from Xs_SeOutStockBillSub s where s.HInterID = @HInterID and s.HSeOrderInterID = Xs_SeOrderBillSub.HInterID and s.HSeOrderEntryID = Xs_SeOrderBillSub.HEntryID)
GO
-- Takes a delivery notice's line quantities back off its sales-order lines (before its lines are deleted).
create procedure h_p_Xs_UpDateSeOrderRelation_Del @HInterID bigint
as
update Xs_SeOrderBillSub set HRelationQty = isnull(HRelationQty, 0) - (select sum(s.HQty) from Xs_SeOutStockBillSub s
 where s.HInterID = @HInterID and s.HSeOrderInterID = Xs_SeOrderBillSub.HInterID and s.HSeOrderEntryID = Xs_SeOrderBillSub.HEntryID)
where exists (select 1 from Xs_SeOutStockBillSub s where s.HInterID = @HInterID and s.HSeOrderInterID = Xs_SeOrderBillSub.HInterID and s.HSeOrderEntryID = Xs_SeOrderBillSub.HEntryID)
GO
