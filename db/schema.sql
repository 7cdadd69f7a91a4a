-- The WAP shop's tables; safe to run again.
CREATE TABLE IF NOT EXISTS Products (
    ID serial PRIMARY KEY,
    Proname varchar(255) NOT NULL,
    LinPrice float8 NOT NULL DEFAULT 0,
    Proinfo text NOT NULL DEFAULT '',
    ProUnit varchar(50) NOT NULL DEFAULT '',
    ProSeller varchar(255) NOT NULL DEFAULT '',
    Stock int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Users (
    UserID serial PRIMARY KEY,
    UserName varchar(255) NOT NULL UNIQUE,
    UserPoint float8 NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Cart (
    id serial PRIMARY KEY,
    Username varchar(255) NOT NULL,
    Cartid varchar(255) NOT NULL UNIQUE,
    Userid int NOT NULL DEFAULT 0,
    Addtime timestamp NOT NULL,
    Getip varchar(50) NOT NULL DEFAULT '',
    AllMoney float8 NOT NULL DEFAULT 0,
    Pronum int NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS CartPros (
    ID serial PRIMARY KEY,
    CartID int NOT NULL,
    ProID int NOT NULL,
    Pronum int NOT NULL,
    Shijia float8 NOT NULL,
    Danwei varchar(50) NOT NULL DEFAULT '',
    Proname varchar(255) NOT NULL,
    AllMoney float8 NOT NULL,
    Username varchar(255) NOT NULL,
    Bindpro text NOT NULL DEFAULT '',
    ProSeller varchar(255) NOT NULL DEFAULT '',
    Addtime timestamp NOT NULL
);
