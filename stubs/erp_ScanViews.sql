-- Stands in for the K3 ERP's stock (ICInventory: the ERP's quantity of a material and batch in a warehouse and place)
-- and its customer-material mapping (t_CusMaterial: a customer's own product code of a material), read by the scan checks.
create table ICInventory (FItemID bigint not null, FStockID bigint not null default 0, FStockPlaceID bigint not null default 0, FBatchNo varchar(100) not null default '', FQty decimal(18,4) not null default 0)
GO
create table t_CusMaterial (FCustID bigint not null, FItemID bigint not null, FCusNumber varchar(100) not null)
GO
