-- Tables of the back end's database (PostgreSQL). Database.Init runs this file at every start;
-- each statement creates its table only when it is missing.

-- Call detail records: one row for each state of a call (CDRInfo's table, column for column).
CREATE TABLE IF NOT EXISTS cdr (
    id bigserial PRIMARY KEY,
    cdrcallid text,
    cdroriginationnumber text, cdroriginationname text,
    cdrcallednumber text, cdrcalledname text,
    cdrdestinationnumber text, cdrdestinationname text,
    cdrstartdate timestamp, cdrscriptconnectdate timestamp, cdrdelivereddate timestamp,
    cdrconnectdate timestamp, cdrenddate timestamp,
    cdrcurrency text, cdrcosts text, cdrstate text, cdrpreviousstate text,
    cdrpublicaccessprefix text, cdrlcrprovider text, cdrprojectnumber text, cdraoc text,
    cdroriginationdevice text, cdrdestinationdevice text,
    cdrtransferredbynumber text, cdrtransferredbyname text,
    cdrtransferredcallid1 text, cdrtransferredcallid2 text, cdrtransferredtocallid text,
    cdrtransferdate timestamp, cdrdisconnectreason text,
    cdrconnectednumber text, cdrconnectedname text,
    cdrcustom0 text, cdrcustom1 text, cdrcustom2 text, cdrcustom3 text, cdrcustom4 text,
    cdrcustom5 text, cdrcustom6 text, cdrcustom7 text, cdrcustom8 text, cdrcustom9 text,
    cdrcustom10 text, cdrcustom11 text, cdrcustom12 text, cdrcustom13 text, cdrcustom14 text,
    cdrcustom15 text, cdrcustom16 text, cdrcustom17 text, cdrcustom18 text, cdrcustom19 text,
    cdrcustom20 text,
    cdrtimestamp timestamp, cdrtimeoffset integer, cdrcallsinqueue integer,
    cdrtypequeue boolean, cdrtypecdr boolean, cdrtypecallback boolean
);

-- Group log-ons and log-offs, post-processing and other user state changes.
CREATE TABLE IF NOT EXISTS groups_log (
    id bigserial PRIMARY KEY,
    time timestamp NOT NULL DEFAULT now(),
    group_name text, user_name text, previous_state text, state text,
    duration integer, cause text, call_id text, status_text text,
    changed_by text, changed_from text, plugin text
);

-- Log-on state changes read from the users' state files.
CREATE TABLE IF NOT EXISTS state_log (
    id bigserial PRIMARY KEY,
    time timestamp NOT NULL DEFAULT now(),
    name text, user_name text, old_state text, new_state text
);

-- Values kept for the web pages and scripts until their life time has passed.
CREATE TABLE IF NOT EXISTS persistent_data (
    data_group text NOT NULL, data_key text NOT NULL,
    associated_group text NOT NULL, associated_user text NOT NULL,
    associated_queue_id text NOT NULL, associated_call_id text NOT NULL,
    data_value text, user_name text, expires timestamp,
    changed_by text, changed_from text, plugin text,
    PRIMARY KEY (data_group, data_key, associated_group, associated_user, associated_queue_id, associated_call_id)
);

-- Notes that users add to a call.
CREATE TABLE IF NOT EXISTS call_info (
    id bigserial PRIMARY KEY,
    time timestamp NOT NULL DEFAULT now(),
    queue_id text, call_id text, origination_number text, user_name text,
    call_info text, ip_address text, plugin text
);

-- Holidays of a queue, a user or all queues (Global), entered on the pages or imported from
-- calendars (External), and what a queue does on them (HolidayInfo; HolidayInfoFields names the
-- columns).
CREATE TABLE IF NOT EXISTS tholidays (
    id serial PRIMARY KEY,
    global boolean NOT NULL DEFAULT false, external boolean NOT NULL DEFAULT false,
    enabled boolean NOT NULL DEFAULT true,
    queuename text NOT NULL DEFAULT '', queueid text NOT NULL DEFAULT '', userid text NOT NULL DEFAULT '',
    recurrence text NOT NULL DEFAULT '', description text NOT NULL DEFAULT '',
    allday boolean NOT NULL DEFAULT false,
    startdate timestamp NOT NULL DEFAULT now(), enddate timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS tholidayactions (
    id integer PRIMARY KEY REFERENCES tholidays (id) ON DELETE CASCADE,
    actionname text NOT NULL DEFAULT 'None', actionid text NOT NULL DEFAULT '0',
    actionparameters text NOT NULL DEFAULT '', scope text NOT NULL DEFAULT '',
    sourcename text NOT NULL DEFAULT '', source text NOT NULL DEFAULT '', uid text NOT NULL DEFAULT '',
    isdeleted boolean NOT NULL DEFAULT false
);
