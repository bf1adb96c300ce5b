CREATE TABLE IF NOT EXISTS SHOWHIDECOLUMNS (USERID TEXT, COMPONENTNAME TEXT, COLUMNLIST TEXT);
CREATE TABLE IF NOT EXISTS marketWiseInfo (EXCHANGE TEXT, Series TEXT, InstrumentName TEXT, CompanyName TEXT,
  LastPrice REAL, LastClosePrice REAL, Change REAL, ChangePercentage REAL, Volume REAL, VolumeChange REAL,
  VolumeChangePercentage REAL, FiftyTwoWeekHigh REAL, FiftyTwoWeekLow REAL, LastUpdateTime TEXT, Key INTEGER);
