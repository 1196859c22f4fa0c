-- Stand-in for K3's own users, base items, system profile and procedures: t_User, t_Item, t_MeasureUnit, t_SystemProfile,
-- GetICMaxNum / GetICMaxNumOld (the next internal id of a K3 table through an output parameter, kept in ICMaxNum so two
-- calls never give the same id) and p_UpdateBillRelateData (K3's relation update after a bill is saved).
create table t_User (FUserID bigint primary key, FName varchar(50))
GO
create table t_Item (FItemID bigint primary key, FNumber varchar(50), FName varchar(100), FModel varchar(100))
GO
create table t_MeasureUnit (FMeasureUnitID bigint primary key, FNumber varchar(50), FName varchar(100))
GO
create table t_SystemProfile (FCategory varchar(50), FKey varchar(50), FValue varchar(255))
GO
create table ICMaxNum (FTableName varchar(50) primary key, FMaxNum bigint default 0)
GO
create procedure GetICMaxNum @FTableName varchar(50), @FInterID int output, @FIncrement int = 1, @FUserID int = 0
as
insert into ICMaxNum (FTableName, FMaxNum) select @FTableName, 0 where not exists (select 1 from ICMaxNum where FTableName = @FTableName)
update ICMaxNum set FMaxNum = FMaxNum + @FIncrement where FTableName = @FTableName
select @FInterID = FMaxNum from ICMaxNum where FTableName = @FTableName
GO
create procedure GetICMaxNumOld @FTableName varchar(50), @FInterID int output
as
exec GetICMaxNum @FTableName, @FInterID output, 1, 0
GO
-- The source lines named by the saved bill's lines get as carried-on quantity the sum of all lines naming them:
-- purchase requests (70) by purchase orders; purchase orders (71), receiving notices (72), production tasks (85) and
-- outsourcing orders (1007105) and stock bills (FCommitQty, lines of a bill of the same type) by stock bills.
create procedure p_UpdateBillRelateData @FTranType int, @FInterID bigint, @FTableName varchar(50), @FEntryTableName varchar(50)
as
if @FTableName = 'POOrder'
update POrequestEntry set FCommitQty = (select isnull(sum(e.FQty), 0) from POOrderEntry e where e.FSourceTranType = 70 and e.FSourceInterId = POrequestEntry.FInterID and e.FSourceEntryID = POrequestEntry.FEntryID)
where exists (select 1 from POOrderEntry e where e.FInterID = @FInterID and e.FSourceTranType = 70 and e.FSourceInterId = POrequestEntry.FInterID and e.FSourceEntryID = POrequestEntry.FEntryID)
if @FTableName = 'ICStockBill'
begin
update ICStockBillEntry set FCommitQty = (select sum(e.FQty) from ICStockBillEntry e
  where e.FSourceInterId = ICStockBillEntry.FInterID and e.FSourceEntryID = ICStockBillEntry.FEntryID and e.FSourceTranType = (select FTranType from ICStockBill where FInterID = ICStockBillEntry.FInterID))
where exists (select 1 from ICStockBillEntry e where e.FInterID = @FInterID and e.FSourceInterId = ICStockBillEntry.FInterID and e.FSourceEntryID = ICStockBillEntry.FEntryID
  and e.FSourceTranType = (select FTranType from ICStockBill where FInterID = ICStockBillEntry.FInterID))
update POOrderEntry set FStockQty = (select isnull(sum(e.FQty), 0) from ICStockBillEntry e where e.FSourceTranType = 71 and e.FSourceInterId = POOrderEntry.FInterID and e.FSourceEntryID = POOrderEntry.FEntryID)
where exists (select 1 from ICStockBillEntry e where e.FInterID = @FInterID and e.FSourceTranType = 71 and e.FSourceInterId = POOrderEntry.FInterID and e.FSourceEntryID = POOrderEntry.FEntryID)
update POInStockEntry set FStockQty = (select isnull(sum(e.FQty), 0) from ICStockBillEntry e where e.FSourceTranType = 72 and e.FSourceInterId = POInStockEntry.FInterID and e.FSourceEntryID = POInStockEntry.FEntryID)
where exists (select 1 from ICStockBillEntry e where e.FInterID = @FInterID and e.FSourceTranType = 72 and e.FSourceInterId = POInStockEntry.FInterID and e.FSourceEntryID = POInStockEntry.FEntryID)
update ICSubContractEntry set FStockQty = (select isnull(sum(e.FQty), 0) from ICStockBillEntry e where e.FSourceTranType = 1007105 and e.FSourceInterId = ICSubContractEntry.FInterID and e.FSourceEntryID = ICSubContractEntry.FEntryID)
where exists (select 1 from ICStockBillEntry e where e.FInterID = @FInterID and e.FSourceTranType = 1007105 and e.FSourceInterId = ICSubContractEntry.FInterID and e.FSourceEntryID = ICSubContractEntry.FEntryID)
update ICMO set FStockQty = (select isnull(sum(e.FQty), 0) from ICStockBillEntry e where e.FSourceTranType = 85 and e.FSourceInterId = ICMO.FInterID)
where exists (select 1 from ICStockBillEntry e where e.FInterID = @FInterID and e.FSourceTranType = 85 and e.FSourceInterId = ICMO.FInterID)
end
GO
