-- Stand-in for K3's stock bills: ICStockBill (header) and ICStockBillEntry (lines), the columns the K3 and OBDAREX
-- stock-in classes and K3_BaseFun write and read; FCommitQty is what p_UpdateBillRelateData keeps. As in K3, deleting a
-- bill's ICStockBill row deletes its ICStockBillEntry rows (the key is checked at commit: the library writes a bill's
-- lines before its header).
create table ICStockBill (FInterID bigint primary key, FBillNo varchar(50), FBrNo varchar(10), FTranType int, FCancellation bit default 0,
  FStatus int default 0, FUpStockWhenSave bit default 0, FVchInterID bigint default 0, FROB int default 1, FHookStatus int default 0,
  Fdate datetime, FSupplyID bigint default 0, FCheckDate datetime, FCheckerID bigint default 0, FFManagerID bigint default 0,
  FSManagerID bigint default 0, FBillerID bigint default 0, FPOStyle bigint default 0,
  FMultiCheckLevel1 int, FMultiCheckDate1 datetime, FMultiCheckLevel2 int, FMultiCheckDate2 datetime, FMultiCheckLevel3 int, FMultiCheckDate3 datetime,
  FMultiCheckLevel4 int, FMultiCheckDate4 datetime, FMultiCheckLevel5 int, FMultiCheckDate5 datetime, FMultiCheckLevel6 int, FMultiCheckDate6 datetime,
  FPOOrdBillNo varchar(50), FRelateBrID bigint default 0, FOrgBillInterID bigint default 0, FSelTranType int default 0, FBrID bigint default 0,
  FExplanation varchar(255), FDeptID bigint default 0, FManagerID bigint default 0, FEmpID bigint default 0, FCussentAcctID bigint default 0,
  FManageType int default 0, FSettleDate datetime, FPrintCount int default 0, FPOMode bigint default 0, FPayCondition bigint default 0,
  FPurposeID bigint default 0, FHeadSelfA0230 datetime, FNote varchar(255), FDCStockID bigint default 0, FSCStockID bigint default 0)
GO
create table ICStockBillEntry (FInterID bigint references ICStockBill (FInterID) on delete cascade deferrable initially deferred,
  FEntryID int, FBrNo varchar(10), FItemID bigint default 0, FAuxPropID bigint default 0,
  FUnitID bigint default 0, FSecCoefficient float default 0, FDCStockID bigint default 0, FSCStockID bigint default 0, FDCSPID bigint default 0,
  FNote varchar(255), FQty decimal(18,6) default 0, FAuxQty decimal(18,6) default 0, FQtyMust decimal(18,6) default 0,
  Fauxprice decimal(18,6) default 0, FAmount decimal(18,2) default 0, FBatchNo varchar(50), FSourceInterId bigint default 0,
  FSourceEntryID int default 0, FSourceTranType int default 0, FSourceBillNo varchar(50), FOrderBillNo varchar(50),
  FOrderInterID bigint default 0, FOrderEntryID int default 0, FICMOInterID bigint default 0, FICMOBillNo varchar(50), FCommitQty decimal(18,6) default 0)
GO
