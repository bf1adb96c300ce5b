CREATE TABLE IF NOT EXISTS SHOWHIDECOLUMNS (USERID TEXT, COMPONENTNAME TEXT, COLUMNLIST TEXT);
CREATE TABLE IF NOT EXISTS marketWiseInfo (EXCHANGE TEXT, Series TEXT, InstrumentName TEXT, CompanyName TEXT,
  LastPrice REAL, LastClosePrice REAL, Change REAL, ChangePercentage REAL, Volume REAL, VolumeChange REAL,
  VolumeChangePercentage REAL, FiftyTwoWeekHigh REAL, FiftyTwoWeekLow REAL, LastUpdateTime TEXT, Key INTEGER);
-- One row per instrument a day, the row BroadcastUtility's update matches: a second insert on the
-- day is refused. The insert writes the day, date('now'), into LastUpdateTime.
CREATE UNIQUE INDEX IF NOT EXISTS marketWiseInfoDay ON marketWiseInfo (EXCHANGE, Series, InstrumentName, LastUpdateTime);
