-- Stand-in for K3's production material issue orders: PPBom (header) and PPBomEntry (lines), the columns ClsSc_PPBom_K3 reads
-- and HMoveStockQty, what the move-stock bill moved to the workshop.
create table PPBom (FInterID bigint primary key, FICMOInterID bigint default 0, FOrderBillNo varchar(50), FBillNo varchar(50), FDate datetime,
  FItemID bigint default 0, FWorkShop bigint default 0, FUnitID bigint default 0, FAuxQty decimal(18,6) default 0, FBillerID bigint default 0,
  FCheckerID bigint default 0, FCheckDate datetime)
GO
create table PPBomEntry (FInterID bigint, FEntryID int, FItemID bigint default 0, FMaterielType bigint default 0, FQtyScrap decimal(18,6) default 0,
  FUnitID bigint default 0, FBOMInPutAuxQTY decimal(18,6) default 0, FScrap decimal(18,6) default 0, FAuxQtyLoss decimal(18,6) default 0,
  FAuxQtyPick decimal(18,6) default 0, FAuxQtyMust decimal(18,6) default 0, FAuxStockQty decimal(18,6) default 0, FDisCardAuxQty decimal(18,6) default 0,
  FSendItemDate datetime, FStockID bigint default 0, FSPID bigint default 0, FBatchNo varchar(50), FBackFlush int default 0, FOPerID bigint default 0,
  FMachinePos bigint default 0, FNote varchar(255), FAuxQtySupply decimal(18,6) default 0, FOperSN bigint default 0, FBomInterID bigint default 0,
  FPositionNo varchar(50), FItemSize varchar(50), FItemSuite varchar(50), HMoveStockQty decimal(18,6) default 0)
GO
