-- Stand-in of SQL Server for this project: PostgreSQL functions, operators and the rowversion trigger that the T-SQL rewriter of SqlServerStandIn relies on (idempotent; load before db/schema.sql).

-- T-SQL string concatenation: text + text (NULL when either side is NULL, as with CONCAT_NULL_YIELDS_NULL).
CREATE OR REPLACE FUNCTION sqlserver_standin_concat(a text, b text) RETURNS text
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT a || b $$;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+'
                 AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = sqlserver_standin_concat);
  END IF;
END $$;

-- rowversion: an 8-byte big-endian counter, unique in the database, renewed on every insert and update.
-- Use: "TimeStamp" bytea, and
--   CREATE TRIGGER <t>_rowversion BEFORE INSERT OR UPDATE ON "<Table>" FOR EACH ROW EXECUTE FUNCTION sqlserver_standin_rowversion();
-- (a column named otherwise than "TimeStamp" is given as the trigger's argument).
CREATE SEQUENCE IF NOT EXISTS sqlserver_standin_rowversion_seq;
CREATE OR REPLACE FUNCTION sqlserver_standin_rowversion() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE col text := COALESCE(TG_ARGV[0], 'TimeStamp');
BEGIN
  NEW := jsonb_populate_record(NEW, jsonb_build_object(col,
           '\x' || encode(int8send(nextval('sqlserver_standin_rowversion_seq')), 'hex')));
  RETURN NEW;
END $$;

-- LEN ignores trailing blanks.
CREATE OR REPLACE FUNCTION len(s text) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length(rtrim(s, ' ')) $$;
-- DATALENGTH: nvarchar holds two bytes per character.
CREATE OR REPLACE FUNCTION datalength(s text) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT 2 * length(s) $$;
CREATE OR REPLACE FUNCTION datalength(b bytea) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT octet_length(b) $$;
-- CHARINDEX(find, in[, start]): 1-based, 0 when not found.
CREATE OR REPLACE FUNCTION charindex(f text, s text) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT strpos(s, f) $$;
CREATE OR REPLACE FUNCTION charindex(f text, s text, st integer) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT CASE WHEN strpos(substr(s, GREATEST(st, 1)), f) = 0 THEN 0
              ELSE strpos(substr(s, GREATEST(st, 1)), f) + GREATEST(st, 1) - 1 END $$;
CREATE OR REPLACE FUNCTION space(n integer) RETURNS text
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT repeat(' ', n) $$;
CREATE OR REPLACE FUNCTION replicate(s text, n integer) RETURNS text
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT repeat(s, n) $$;
CREATE OR REPLACE FUNCTION stuff(s text, st integer, n integer, r text) RETURNS text
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT overlay(s placing r from st for n) $$;
CREATE OR REPLACE FUNCTION square(x double precision) RETURNS double precision
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT x * x $$;
CREATE OR REPLACE FUNCTION round(x double precision, n integer) RETURNS double precision
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT round(x::numeric, n)::double precision $$;
-- ROUND(x, n, f): f <> 0 truncates.
CREATE OR REPLACE FUNCTION round(x numeric, n integer, f integer) RETURNS numeric
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT CASE WHEN f = 0 THEN round(x, n) ELSE trunc(x, n) END $$;

-- DATEADD(unit, n, d): n is truncated to an integer; months clamp to the month's end.
CREATE OR REPLACE FUNCTION dateadd(u text, n double precision, d timestamp) RETURNS timestamp
  LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT CASE u
    WHEN 'year' THEN d + make_interval(years => trunc(n)::int)
    WHEN 'quarter' THEN d + make_interval(months => 3 * trunc(n)::int)
    WHEN 'month' THEN d + make_interval(months => trunc(n)::int)
    WHEN 'week' THEN d + make_interval(weeks => trunc(n)::int)
    WHEN 'hour' THEN d + trunc(n) * interval '1 hour'
    WHEN 'minute' THEN d + trunc(n) * interval '1 minute'
    WHEN 'second' THEN d + trunc(n) * interval '1 second'
    WHEN 'millisecond' THEN d + trunc(n) * interval '1 millisecond'
    WHEN 'microsecond' THEN d + trunc(n) * interval '1 microsecond'
    WHEN 'nanosecond' THEN d + trunc(n / 1000) * interval '1 microsecond'
    ELSE d + trunc(n) * interval '1 day' END $$;   -- day, dayofyear, weekday

-- DATEPART(unit, d) as an integer (weekday: Sunday = 1, as with SET DATEFIRST 7).
CREATE OR REPLACE FUNCTION datepart(u text, d timestamp) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT CASE u
    WHEN 'year' THEN extract(year FROM d)::int
    WHEN 'quarter' THEN extract(quarter FROM d)::int
    WHEN 'month' THEN extract(month FROM d)::int
    WHEN 'dayofyear' THEN extract(doy FROM d)::int
    WHEN 'day' THEN extract(day FROM d)::int
    WHEN 'week' THEN ((extract(doy FROM d)::int + extract(dow FROM date_trunc('year', d))::int - 1) / 7) + 1
    WHEN 'weekday' THEN extract(dow FROM d)::int + 1
    WHEN 'hour' THEN extract(hour FROM d)::int
    WHEN 'minute' THEN extract(minute FROM d)::int
    WHEN 'second' THEN floor(extract(second FROM d))::int
    WHEN 'millisecond' THEN (floor(extract(milliseconds FROM d))::int % 1000)
    WHEN 'microsecond' THEN (floor(extract(microseconds FROM d))::int % 1000000)
    WHEN 'nanosecond' THEN (floor(extract(microseconds FROM d))::int % 1000000) * 1000
    ELSE NULL END $$;

-- DATEDIFF(unit, a, b): the number of unit boundaries crossed from a to b.
CREATE OR REPLACE FUNCTION datediff(u text, a timestamp, b timestamp) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT CASE u
    WHEN 'year' THEN (extract(year FROM b) - extract(year FROM a))::int
    WHEN 'quarter' THEN ((extract(year FROM b) - extract(year FROM a)) * 4 + extract(quarter FROM b) - extract(quarter FROM a))::int
    WHEN 'month' THEN ((extract(year FROM b) - extract(year FROM a)) * 12 + extract(month FROM b) - extract(month FROM a))::int
    WHEN 'week' THEN ((b::date - extract(dow FROM b)::int) - (a::date - extract(dow FROM a)::int)) / 7
    WHEN 'hour' THEN ((extract(epoch FROM date_trunc('hour', b)) - extract(epoch FROM date_trunc('hour', a))) / 3600)::int
    WHEN 'minute' THEN ((extract(epoch FROM date_trunc('minute', b)) - extract(epoch FROM date_trunc('minute', a))) / 60)::int
    WHEN 'second' THEN (extract(epoch FROM date_trunc('second', b)) - extract(epoch FROM date_trunc('second', a)))::int
    WHEN 'millisecond' THEN (extract(epoch FROM date_trunc('milliseconds', b)) * 1000 - extract(epoch FROM date_trunc('milliseconds', a)) * 1000)::bigint::int
    WHEN 'microsecond' THEN (extract(epoch FROM b) * 1000000 - extract(epoch FROM a) * 1000000)::bigint::int
    ELSE (b::date - a::date) END $$;   -- day, dayofyear, weekday

-- YEAR(d), MONTH(d), DAY(d)
CREATE OR REPLACE FUNCTION year(d timestamp) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(year FROM d)::int $$;
CREATE OR REPLACE FUNCTION month(d timestamp) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(month FROM d)::int $$;
CREATE OR REPLACE FUNCTION day(d timestamp) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(day FROM d)::int $$;

-- CONVERT(Int, x) / CAST(x AS Int): the fraction is cut off, not rounded
CREATE OR REPLACE FUNCTION sqlserver_standin_trunc(x numeric) RETURNS numeric
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT trunc(x) $$;
CREATE OR REPLACE FUNCTION sqlserver_standin_trunc(x double precision) RETURNS double precision
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT trunc(x) $$;
CREATE OR REPLACE FUNCTION sqlserver_standin_trunc(x bigint) RETURNS bigint
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT x $$;
CREATE OR REPLACE FUNCTION sqlserver_standin_trunc(x integer) RETURNS integer
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT x $$;
CREATE OR REPLACE FUNCTION sqlserver_standin_trunc(x smallint) RETURNS smallint
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT x $$;
CREATE OR REPLACE FUNCTION sqlserver_standin_trunc(x text) RETURNS numeric
  LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT trunc(x::numeric) $$;

-- marks the version of this file, so the provider loads it only once
CREATE OR REPLACE FUNCTION sqlserver_standin_version() RETURNS integer
  LANGUAGE sql IMMUTABLE AS $$ SELECT 2 $$;
