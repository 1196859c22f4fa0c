-- Stand-in for the K3 source bills that the OBDAREX stock-in bills and the move-stock bill carry forward, with the quantity
-- each keeps of what was carried on: receiving and return notice lines (POInStockEntry), purchase order lines (POOrderEntry),
-- production tasks (ICMO), production BOM lines (PPBomEntry; HMoveStockQty is what was moved to the workshop).
-- POOrderEntry and PPBomEntry are also in the purchase-order / BOM stand-in of the K3 bills: keep one of each, with both sets of columns.
create table POInStockEntry (FInterID bigint, FEntryID int, FQty decimal(18,6) default 0, FStockQty decimal(18,6) default 0)
GO
create table POOrderEntry (FInterID bigint, FEntryID int, FQty decimal(18,6) default 0, FStockQty decimal(18,6) default 0)
GO
create table ICMO (FInterID bigint primary key, FBillNo varchar(50), FQtyFinish decimal(18,6) default 0, FStockQty decimal(18,6) default 0)
GO
create table PPBomEntry (FInterID bigint, FEntryID int, HMoveStockQty decimal(18,6) default 0)
GO
