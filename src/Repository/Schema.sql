-- The program's own tables, created once on the SAINT database.
CREATE TABLE CXC_Reports (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name varchar(100) NOT NULL,
    Report varchar(max) NULL
);

CREATE TABLE CXC_Configurator (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RegisterInBank bit NOT NULL,
    CodCta varchar(30) NULL,
    TakeAccountInTransaction bit NOT NULL
);
