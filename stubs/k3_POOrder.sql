-- Stand-in for K3's purchase orders (POOrder, POOrderEntry) and the source bills stock bills and orders are pushed from:
-- purchase request lines (POrequestEntry), receiving notice lines (POInStockEntry), outsourcing order lines
-- (ICSubContractEntry) and production tasks (ICMO), each with the quantity carried on (FStockQty; FCommitQty of requests);
-- tasks also keep the quantity reported finished (FQtyFinish). The OBDAREX stock-in and move-stock bills use the same source tables.
create table POOrder (FInterID bigint primary key, FBillNo varchar(50), FBrNo varchar(10), FTranType int, FCancellation bit default 0,
  FStatus int default 0, FSupplyID bigint default 0, Fdate datetime, FCurrencyID bigint default 0, FCheckDate datetime, FCheckerID bigint default 0,
  FMangerID bigint default 0, FDeptID bigint default 0, FEmpID bigint default 0, FBillerID bigint default 0, FExchangeRate float default 1,
  FPOStyle bigint default 0, FRelateBrID bigint default 0, FMultiCheckDate1 datetime, FMultiCheckDate2 datetime, FMultiCheckDate3 datetime,
  FMultiCheckDate4 datetime, FMultiCheckDate5 datetime, FMultiCheckDate6 datetime, FSelTranType int default 0, FBrID bigint default 0,
  FExplanation varchar(255), FSettleID bigint default 0, FSettleDate datetime, FAreaPS bigint default 0, FPOOrdBillNo varchar(50),
  FManageType int default 0, FSysStatus int default 0, FValidaterName varchar(50), FConsignee bigint default 0, FVersionNo varchar(20),
  FChangeDate datetime, FChangeUser bigint default 0, FChangeCauses varchar(255), FChangeMark varchar(50), FPrintCount int default 0, FFetchAdd varchar(255))
GO
create table POOrderEntry (FInterID bigint, FEntryID int, FBrNo varchar(10), FMapNumber varchar(50), FMapName varchar(100), FItemID bigint default 0,
  FAuxPropID bigint default 0, FQty decimal(18,6) default 0, FUnitID bigint default 0, Fauxqty decimal(18,6) default 0, FSecCoefficient float default 0,
  FSecQty decimal(18,6) default 0, Fauxprice decimal(18,6) default 0, FAuxTaxPrice decimal(18,6) default 0, Famount decimal(18,2) default 0,
  FTaxRate float default 0, FAuxPriceDiscount decimal(18,6) default 0, FDescount decimal(18,2) default 0, FCess float default 0,
  FTaxAmount decimal(18,2) default 0, FAllAmount decimal(18,2) default 0, Fdate datetime, Fnote varchar(255), FSourceBillNo varchar(50),
  FSourceTranType int default 0, FSourceInterId bigint default 0, FSourceEntryID int default 0, FContractBillNo varchar(50),
  FContractInterID bigint default 0, FContractEntryID int default 0, FAuxQtyInvoice decimal(18,6) default 0, FSecInvoiceQty decimal(18,6) default 0,
  FQtyInvoice decimal(18,6) default 0, FMrpLockFlag int default 0, FReceiveAmountFor_Commit decimal(18,2) default 0, FPlanMode bigint default 0,
  FMTONo varchar(50), FStockQty decimal(18,6) default 0, FEntrySelfP0274 int default 0, FEntrySelfP0275 varchar(255))
GO
create table POrequestEntry (FInterID bigint, FEntryID int, FItemID bigint, FQty decimal(18,6) default 0, Fauxqty decimal(18,6) default 0,
  FCommitQty decimal(18,6) default 0, FAuxCommitQty decimal(18,6) default 0, FMRPClosed int default 0)
GO
create table POInStockEntry (FInterID bigint, FEntryID int, FQty decimal(18,6) default 0, FStockQty decimal(18,6) default 0)
GO
create table ICSubContractEntry (FInterID bigint, FEntryID int, FQty decimal(18,6) default 0, FStockQty decimal(18,6) default 0)
GO
create table ICMO (FInterID bigint primary key, FBillNo varchar(50), FQty decimal(18,6) default 0, FQtyFinish decimal(18,6) default 0, FStockQty decimal(18,6) default 0)
GO
