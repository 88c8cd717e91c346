-- The SimplePOS database of DataClassesPOS (the tables the screens query), in PostgreSQL's dialect.
CREATE SCHEMA IF NOT EXISTS dbo;

CREATE TABLE IF NOT EXISTS dbo."Stock" (
    "ProductID" serial PRIMARY KEY,
    "ProductCode" varchar(50),
    "Desp" varchar(200),
    "BarCode" varchar(50),
    "SellingPrice" real,
    "BuyingPrice" real,
    "QTY" integer,
    "username" varchar(50)
);

CREATE TABLE IF NOT EXISTS dbo."CashierDetail" (
    "CashierDetailsID" serial PRIMARY KEY,
    "ProductCode" varchar(50),
    "Desp" varchar(200),
    "SellingPrice" real NOT NULL,
    "QTY" integer NOT NULL,
    "InoviceNo" varchar(50),
    "InvoiceDate" timestamp NOT NULL,
    "Discount" real NOT NULL,
    "Total" real NOT NULL,
    "username" varchar(50)
);

CREATE TABLE IF NOT EXISTS dbo."Invoice" (
    "InvoiceID" serial PRIMARY KEY,
    "InoviceNo" varchar(50),
    "InvoiceDate" timestamp,
    "CustIfo" text,
    "SellerInfo" text,
    "VAT" real,
    "Total" real,
    "TotalExVAT" real,
    "TotalDiscount" real
);

CREATE TABLE IF NOT EXISTS dbo."InvoiceItem" (
    "InvoiceItemID" serial PRIMARY KEY,
    "InoviceID" integer NOT NULL REFERENCES dbo."Invoice" ("InvoiceID"),
    "InvoiceItemNo" integer,
    "ProductCode" varchar(50),
    "Desp" varchar(200),
    "UnitPrice" real,
    "QTY" integer,
    "Discount" real,
    "Total" real
);

CREATE TABLE IF NOT EXISTS dbo."Preference" (
    "Code" varchar(50) PRIMARY KEY,
    "CompanyName" varchar(200),
    "ComapnyReg" varchar(50),
    "VATNo" varchar(50),
    "Address" varchar(200),
    "Tel" varchar(50),
    "VAT" real
);

INSERT INTO dbo."Preference" VALUES ('System', 'SimplePOS', '', '', '', '', 15) ON CONFLICT DO NOTHING;
