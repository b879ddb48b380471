/*
 * shim.c - stands in for SQLite.Interop.dll, the native half of
 * System.Data.SQLite 1.0.115.5, which NuGet ships for linux-x64 only.
 *
 * Built as libSQLite.Interop.so (see SQLite.Interop.targets) and mapped to
 * "SQLite.Interop.dll" by System.Data.SQLite.dll.config, it exports the
 * hashed entry points ("SI" + 16 hex digits) that System.Data.SQLite.dll
 * P/Invokes and forwards each to the system libsqlite3.  A comment names the
 * managed method(s) bound to an entry point where that is not the name of
 * the sqlite3 function it calls.
 *
 * When the connection asks for extension functions, open adds those that
 * the EF6 SQL generator emits and SQLite lacks: last_rows_affected() (every
 * INSERT), CHARINDEX() (Contains, StartsWith, IndexOf) and REVERSE() (EndsWith).
 *
 * Not exported (the managed side never reaches them here): sqlite3_key and
 * sqlite3_rekey (no encryption codec), sqlite3_mprintf, sqlite3_win32_*.
 * What needs SQLite internals reports failure: virtual table modules,
 * the collation sequence of a user function, and the cursor/rowid lookups
 * behind CommandBehavior.KeyInfo.
 */
#define SQLITE_ENABLE_SESSION
#define SQLITE_ENABLE_PREUPDATE_HOOK
#include <sqlite3.h>
#include <stdint.h>
#include <string.h>

typedef int (*xinput)(void *, void *, int *);
typedef int (*xoutput)(void *, const void *, int);
typedef int (*xfilter)(void *, const char *);
typedef int (*xconflict)(void *, int, sqlite3_changeset_iter *);
typedef void (*xfunc)(sqlite3_context *, int, sqlite3_value **);

static const void *len8(const void *p, int *len)
{
  *len = p ? (int)strlen(p) : 0;
  return p;
}

static const void *len16(const void *p, int *len)
{
  const uint16_t *s = p;
  int n = 0;

  if (s)
    while (s[n])
      n++;
  *len = n * 2;
  return p;
}

/* SQL functions registered by open_interop */

static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
  sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

/* CHARINDEX(find, search[, start]): 1-based character position, 0 if absent */
static void charindex(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
  const char *find = (const char *)sqlite3_value_text(argv[0]);
  const char *in = (const char *)sqlite3_value_text(argv[1]);
  sqlite3_int64 start = argc > 2 ? sqlite3_value_int64(argv[2]) : 1, pos = 1;
  const char *p;

  if (!find || !in || (argc > 2 && sqlite3_value_type(argv[2]) == SQLITE_NULL)) {
    sqlite3_result_null(ctx);
    return;
  }
  for (p = in; *p && pos < start; pos++)
    do p++; while ((*p & 0xC0) == 0x80);
  if (pos < start || !(p = strstr(p, find))) {
    sqlite3_result_int(ctx, 0);
    return;
  }
  for (pos = 1; in < p; in++)
    if ((*in & 0xC0) != 0x80)
      pos++;
  sqlite3_result_int64(ctx, pos);
}

/* REVERSE(text): the characters in reverse order */
static void reverse(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
  const char *in = (const char *)sqlite3_value_text(argv[0]);
  int n = sqlite3_value_bytes(argv[0]), i, j;
  char *out;

  if (!in) {
    sqlite3_result_null(ctx);
    return;
  }
  if (!(out = sqlite3_malloc(n + 1))) {
    sqlite3_result_error_nomem(ctx);
    return;
  }
  for (i = 0; i < n; i = j) {
    for (j = i + 1; j < n && (in[j] & 0xC0) == 0x80; j++)
      ;
    memcpy(out + n - j, in + i, j - i);
  }
  sqlite3_result_text(ctx, out, n, sqlite3_free);
}

/* library */

const char *SI075258fe7332f5c9(void) { return "1.0.115.5"; } /* interop_libversion */
const char *SIab3ed5feb3c43f0c(void) { return sqlite3_sourceid(); } /* interop_sourceid */
const char *SIc2d8715ee8c9e908(int n) { return 0; } /* interop_compileoption_get */
int SIada7f27769d7f95b(const char *name) { return 0; } /* interop_compileoption_used */
const char *SI32b0162a49ae8729(void) { return sqlite3_libversion(); }
int SI00b5de0dbe05adc8(void) { return sqlite3_libversion_number(); }
const char *SI609efcf96ea8408a(void) { return sqlite3_sourceid(); }
const char *SIc3b0ae4f7a27b7a8(int n) { return sqlite3_compileoption_get(n); }
int SIa26b8e5116b7d93b(const char *name) { return sqlite3_compileoption_used(name); }
const char *SIdfd4d81e1791b463(int rc) { return sqlite3_errstr(rc); }
int SIa62692883d0c456a(void) { return sqlite3_shutdown(); }
int SI768767362ea03a94(int enable) { return sqlite3_enable_shared_cache(enable); }
void SI950480ab972e108d(int code, const char *msg) { sqlite3_log(code, "%s", msg); }

/* sqlite3_config_none, sqlite3_config_int, sqlite3_config_log */
int SIa069da76968b7553(int op, intptr_t a, void *b)
{
  switch (op) {
  case 0:
  case SQLITE_CONFIG_SINGLETHREAD:
  case SQLITE_CONFIG_MULTITHREAD:
  case SQLITE_CONFIG_SERIALIZED:
    return sqlite3_config(op);
  case SQLITE_CONFIG_LOG:
    return sqlite3_config(op, (void (*)(void *, int, const char *))a, b);
  default:
    return sqlite3_config(op, (int)a);
  }
}

/* memory */

void *SIf8a71e249d9c661f(int n) { return sqlite3_malloc(n); }
void *SI6e539204336d5b4b(sqlite3_uint64 n) { return sqlite3_malloc64(n); }
void *SI19b2677a019ab7ab(void *p, int n) { return sqlite3_realloc(p, n); }
void *SI4bf5a93645714882(void *p, sqlite3_uint64 n) { return sqlite3_realloc64(p, n); }
void SIfc350ae509dc2b53(void *p) { sqlite3_free(p); }
sqlite3_uint64 SI8a3a9f59ab5f24ee(void *p) { return sqlite3_msize(p); }
int SI24f5c83eaddd65e8(void *p) { return (int)sqlite3_msize(p); } /* sqlite3_malloc_size_interop */
sqlite3_int64 SIc001296960f3e921(void) { return sqlite3_memory_used(); }
sqlite3_int64 SI919f742193b92a4b(int reset) { return sqlite3_memory_highwater(reset); }
int SI6d14611bb8b2c8bc(int n) { return sqlite3_release_memory(n); }

/* connection */

/* sqlite3_open_interop */
int SIfcfad09d1b0a60ec(const char *file, const char *vfs, int flags, int extFuncs, sqlite3 **db)
{
  int rc = sqlite3_open_v2(file, db, flags, vfs);

  if (rc != SQLITE_OK) {
    sqlite3_close(*db);
    *db = 0;
    return rc;
  }
  if (extFuncs & 1) {
    sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
    sqlite3_create_function(*db, "CHARINDEX", 2, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
    sqlite3_create_function(*db, "CHARINDEX", 3, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
    sqlite3_create_function(*db, "REVERSE", 1, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, reverse, 0, 0);
  }
  return rc;
}

/* sqlite3_open16_interop: a new database gets UTF-16 text */
int SId00f524badf4f5cf(const char *file, const char *vfs, int flags, int extFuncs, sqlite3 **db)
{
  int rc = SIfcfad09d1b0a60ec(file, vfs, flags, extFuncs, db);

  if (rc == SQLITE_OK)
    sqlite3_exec(*db, "PRAGMA encoding = 'UTF-16'", 0, 0, 0);
  return rc;
}

int SIa1d7e21a548b910c(sqlite3 *db) { return sqlite3_close_v2(db); } /* sqlite3_close_interop */
int SI45d842f2d2322061(sqlite3 *db) { return sqlite3_errcode(db); }
int SI03ee1370ff2172fd(sqlite3 *db) { return sqlite3_extended_errcode(db); }
int SI07646c0ac405baf1(sqlite3 *db, int onoff) { return sqlite3_extended_result_codes(db, onoff); }
const void *SI9bf461db9bf83c22(sqlite3 *db, int *len) { return len8(sqlite3_errmsg(db), len); } /* sqlite3_errmsg_interop */
int SIf216ef3874529d42(sqlite3 *db) { return sqlite3_changes(db); }
int SI6e6c544c028b2de9(sqlite3 *db) { return sqlite3_changes(db); } /* sqlite3_changes_interop */
sqlite3_int64 SI3f596ca698b243fc(sqlite3 *db) { return sqlite3_last_insert_rowid(db); }
int SI3d45b939740dff51(sqlite3 *db) { return sqlite3_get_autocommit(db); }
int SI8e33e5864c547f3f(sqlite3 *db, int ms) { return sqlite3_busy_timeout(db, ms); }
void SI3723ba2973e3b57b(sqlite3 *db) { sqlite3_interrupt(db); }
int SI0e7c9abcb195c68c(sqlite3 *db, int op, int value) { return sqlite3_limit(db, op, value); }
int SIe68a75d48671c8a5(sqlite3 *db) { return sqlite3_db_release_memory(db); }
int SI066df4a47deb7b95(sqlite3 *db, int op, int *cur, int *high, int reset) { return sqlite3_db_status(db, op, cur, high, reset); }
const char *SI61a330d2e855b61b(sqlite3 *db, const char *name) { return sqlite3_db_filename(db, name); } /* sqlite3_db_filename, sqlite3_db_filename_bytes */
int SI989b06a5a9b937fe(sqlite3 *db, const char *name) { return sqlite3_db_readonly(db, name); }
int SIb6d52d8cb2f1045a(sqlite3 *db, const char *name, int op, void *arg) { return sqlite3_file_control(db, name, op, arg); }
int SI87a11c29fe1dc17b(sqlite3 *db, int enable) { return sqlite3_enable_load_extension(db, enable); }
int SIdc2e4e1ccfa9a043(sqlite3 *db, const char *file, const char *proc, char **err) { return sqlite3_load_extension(db, file, proc, err); }
int SIdba35b6dcb77d463(sqlite3 *db, const char *sql, int (*f)(void *, int, char **, char **), void *arg, char **err) { return sqlite3_exec(db, sql, f, arg, err); }
sqlite3_stmt *SIae9562605f0b7c06(sqlite3 *db, sqlite3_stmt *stmt) { return sqlite3_next_stmt(db, stmt); }

/* sqlite3_db_config_charptr, sqlite3_db_config_intptr_two_ints, sqlite3_db_config_int_refint */
int SIf4199c70bfb81a15(sqlite3 *db, int op, intptr_t a, intptr_t b, int c)
{
  switch (op) {
  case SQLITE_DBCONFIG_MAINDBNAME:
    return sqlite3_db_config(db, op, (const char *)a);
  case SQLITE_DBCONFIG_LOOKASIDE:
    return sqlite3_db_config(db, op, (void *)a, (int)b, c);
  default:
    return sqlite3_db_config(db, op, (int)a, (int *)b);
  }
}

/* hooks */

void SI4ceb9ee614df7639(sqlite3 *db, int (*f)(void *, int), void *arg) { sqlite3_busy_handler(db, f, arg); }
void SI0a8f1a0337a9feb7(sqlite3 *db, int ops, int (*f)(void *), void *arg) { sqlite3_progress_handler(db, ops, f, arg); }
void *SIfd52d1389825aac4(sqlite3 *db, int (*f)(void *), void *arg) { return sqlite3_commit_hook(db, f, arg); }
void *SIea4313bfab0cfe57(sqlite3 *db, void (*f)(void *), void *arg) { return sqlite3_rollback_hook(db, f, arg); }
void *SI546abd8b90c0f48d(sqlite3 *db, void (*f)(void *, int, const char *, const char *, sqlite3_int64), void *arg) { return sqlite3_update_hook(db, f, arg); }
void *SI824276b89178ecbe(sqlite3 *db, void (*f)(void *, const char *), void *arg) { return sqlite3_trace(db, f, arg); }
intptr_t SI3f8b1cdb4dc92eff(sqlite3 *db, unsigned mask, int (*f)(unsigned, void *, void *, void *), void *arg) { return sqlite3_trace_v2(db, mask, f, arg); }
intptr_t SI2c7820fd77bf7594(sqlite3 *db, int (*f)(void *, int, const char *, const char *, const char *, const char *), void *arg) { return sqlite3_set_authorizer(db, f, arg); }

/* statements */

/* sqlite3_prepare_interop */
int SIdca7c218fe9393fb(sqlite3 *db, const char *sql, int n, sqlite3_stmt **stmt, const char **tail, int *ntail)
{
  int rc = sqlite3_prepare_v2(db, sql, n, stmt, tail);

  len8(*tail, ntail);
  return rc;
}

int SI9c6d7cd7b7d38055(sqlite3_stmt *s) { return sqlite3_step(s); }
int SI7a4943591207dd14(sqlite3_stmt *s) { return sqlite3_reset(s); } /* sqlite3_reset_interop */
int SIdbbe1b52f304f379(sqlite3_stmt *s) { return sqlite3_finalize(s); } /* sqlite3_finalize_interop */
int SIb4089165600bb7f5(sqlite3_stmt *s) { return sqlite3_stmt_readonly(s); }
sqlite3 *SI7f41c842e0d89557(sqlite3_stmt *s) { return sqlite3_db_handle(s); }
int SIa3401e98cbad673e(sqlite3_stmt *s) { return sqlite3_clear_bindings(s); }
int SI31a566678d8c54ab(sqlite3_stmt *s) { return sqlite3_bind_parameter_count(s); }
int SIb3f045f05d2d1b0e(sqlite3_stmt *s, const char *name) { return sqlite3_bind_parameter_index(s, name); }
const void *SIa9b758d3ae2e9aea(sqlite3_stmt *s, int i, int *len) { return len8(sqlite3_bind_parameter_name(s, i), len); } /* sqlite3_bind_parameter_name_interop */
int SId6deafdcc0c75049(sqlite3_stmt *s, int i, const void *v, int n, void (*d)(void *)) { return sqlite3_bind_blob(s, i, v, n, d); }
int SI5b7374ef2d63d8eb(sqlite3_stmt *s, int i, double v) { return sqlite3_bind_double(s, i, v); }
int SIde347320a2d725fa(sqlite3_stmt *s, int i, int v) { return sqlite3_bind_int(s, i, v); } /* sqlite3_bind_int, sqlite3_bind_uint */
int SI46481015c7f49c68(sqlite3_stmt *s, int i, sqlite3_int64 v) { return sqlite3_bind_int64(s, i, v); } /* sqlite3_bind_int64, sqlite3_bind_uint64 */
int SIa618e7f1e95b5c32(sqlite3_stmt *s, int i) { return sqlite3_bind_null(s, i); }
int SI2bc16556d60ccfcd(sqlite3_stmt *s, int i, const char *v, int n, void (*d)(void *)) { return sqlite3_bind_text(s, i, v, n, d); }
int SI462a496f3247faf2(sqlite3_stmt *s, int i, const void *v, int n, void (*d)(void *)) { return sqlite3_bind_text16(s, i, v, n, d); }

/* columns */

int SIf8ee6276be88ce12(sqlite3_stmt *s) { return sqlite3_column_count(s); }
int SI4983499b64278231(sqlite3_stmt *s, int i) { return sqlite3_column_type(s, i); }
const void *SIbc9b0b73a965892b(sqlite3_stmt *s, int i) { return sqlite3_column_blob(s, i); }
int SId99ac2a61d035e11(sqlite3_stmt *s, int i) { return sqlite3_column_bytes(s, i); }
int SI989b754accd7cddf(sqlite3_stmt *s, int i) { return sqlite3_column_bytes16(s, i); }
double SIa3f7b31190ce0815(sqlite3_stmt *s, int i) { return sqlite3_column_double(s, i); }
int SIbff6307869d58daf(sqlite3_stmt *s, int i) { return sqlite3_column_int(s, i); }
sqlite3_int64 SIf8364af380546f2d(sqlite3_stmt *s, int i) { return sqlite3_column_int64(s, i); }
const void *SIe2cb515ade8c0235(sqlite3_stmt *s, int i, int *len) { const void *p = sqlite3_column_text(s, i); *len = sqlite3_column_bytes(s, i); return p; } /* sqlite3_column_text_interop */
const void *SIb84ee16d149e7562(sqlite3_stmt *s, int i, int *len) { const void *p = sqlite3_column_text16(s, i); *len = sqlite3_column_bytes16(s, i); return p; } /* sqlite3_column_text16_interop */
const void *SI64119fb980b7e962(sqlite3_stmt *s, int i, int *len) { return len8(sqlite3_column_name(s, i), len); } /* sqlite3_column_name_interop */
const void *SIc5d5610a73781fac(sqlite3_stmt *s, int i, int *len) { return len16(sqlite3_column_name16(s, i), len); } /* sqlite3_column_name16_interop */
const void *SI8dd2c969f2a6a31e(sqlite3_stmt *s, int i, int *len) { return len8(sqlite3_column_decltype(s, i), len); } /* sqlite3_column_decltype_interop */
const void *SI9ea49276dcf9849f(sqlite3_stmt *s, int i, int *len) { return len16(sqlite3_column_decltype16(s, i), len); } /* sqlite3_column_decltype16_interop */
const void *SI7da3b9691a73b4a2(sqlite3_stmt *s, int i, int *len) { return len8(sqlite3_column_database_name(s, i), len); } /* sqlite3_column_database_name_interop */
const void *SIeea5cda6d9846aa5(sqlite3_stmt *s, int i, int *len) { return len16(sqlite3_column_database_name16(s, i), len); } /* sqlite3_column_database_name16_interop */
const void *SI0fe7fecb92f1b44b(sqlite3_stmt *s, int i, int *len) { return len8(sqlite3_column_table_name(s, i), len); } /* sqlite3_column_table_name_interop */
const void *SI72b05b1ad5f34d61(sqlite3_stmt *s, int i, int *len) { return len16(sqlite3_column_table_name16(s, i), len); } /* sqlite3_column_table_name16_interop */
const void *SIdeb28053ce71d5b4(sqlite3_stmt *s, int i, int *len) { return len8(sqlite3_column_origin_name(s, i), len); } /* sqlite3_column_origin_name_interop */
const void *SI57335d3e329eea8d(sqlite3_stmt *s, int i, int *len) { return len16(sqlite3_column_origin_name16(s, i), len); } /* sqlite3_column_origin_name16_interop */

/* schema */

/* sqlite3_table_column_metadata_interop */
int SIc8c63d94dd03040b(sqlite3 *db, const char *zdb, const char *table, const char *column, const char **type, const char **coll, int *notnull, int *pk, int *autoinc, int *typelen, int *colllen)
{
  int rc = sqlite3_table_column_metadata(db, zdb, table, column, type, coll, notnull, pk, autoinc);

  len8(rc == SQLITE_OK ? *type : 0, typelen);
  len8(rc == SQLITE_OK ? *coll : 0, colllen);
  return rc;
}

/* sqlite3_index_column_info_interop: sort order, conflict mode and collation of an index column */
int SI77ffe3fede90bfbb(sqlite3 *db, const char *zdb, const char *index, const char *column, int *desc, int *onerror, const char **coll, int *colllen)
{
  static _Thread_local char name[256];
  char *sql = sqlite3_mprintf("SELECT x.\"desc\", x.coll, l.\"unique\" FROM \"%w\".sqlite_master m, pragma_index_list(m.tbl_name, ?1) l, pragma_index_xinfo(?2, ?1) x"
      " WHERE m.type = 'index' AND m.name = ?2 AND l.name = ?2 AND x.key AND x.name = ?3 COLLATE NOCASE", zdb ? zdb : "main");
  sqlite3_stmt *stmt = 0;
  int rc = sql ? sqlite3_prepare_v2(db, sql, -1, &stmt, 0) : SQLITE_NOMEM;

  sqlite3_free(sql);
  if (rc != SQLITE_OK)
    return rc;
  sqlite3_bind_text(stmt, 1, zdb ? zdb : "main", -1, SQLITE_STATIC);
  sqlite3_bind_text(stmt, 2, index, -1, SQLITE_STATIC);
  sqlite3_bind_text(stmt, 3, column, -1, SQLITE_STATIC);
  rc = sqlite3_step(stmt) == SQLITE_ROW ? SQLITE_OK : SQLITE_ERROR;
  if (rc == SQLITE_OK) {
    *desc = sqlite3_column_int(stmt, 0);
    *onerror = sqlite3_column_int(stmt, 2) ? 2 : 0;
    sqlite3_snprintf(sizeof name, name, "%s", sqlite3_column_text(stmt, 1));
    *coll = len8(name, colllen);
  }
  sqlite3_finalize(stmt);
  return rc;
}

int SI349980d776ee39ac(sqlite3_stmt *s, int zdb, int rootpage) { return -1; } /* sqlite3_table_cursor_interop */
int SI050169b0f137dcac(sqlite3_stmt *s, int cursor, sqlite3_int64 *rowid) { return SQLITE_ERROR; } /* sqlite3_cursor_rowid_interop */

/* user functions, collations, modules */

int SIb391996b7b633820(sqlite3 *db, const char *name, int nargs, int rep, void *arg, xfunc func, xfunc step, void (*final)(sqlite3_context *), int needcoll) { return sqlite3_create_function(db, name, nargs, rep, arg, func, step, final); } /* sqlite3_create_function_interop */
int SIf86df75514f4442f(sqlite3 *db, const char *name, int rep, void *arg, int (*cmp)(void *, int, const void *, int, const void *)) { return sqlite3_create_collation(db, name, rep, arg, cmp); }
const char *SI2b074e8cf29cb472(sqlite3_context *ctx, int *type, int *enc, int *len) { *type = *enc = *len = 0; return 0; } /* sqlite3_context_collseq_interop */
int SIc0bb4eab77f5a999(sqlite3_context *ctx, const void *a, int na, const void *b, int nb) { return 2; } /* sqlite3_context_collcompare_interop */
int SI70e4ec628dd7e188(sqlite3 *db, const char *name, int nargs) { return sqlite3_overload_function(db, name, nargs); }
int SIfdb97bb7d9d0d622(sqlite3 *db, const char *sql) { return sqlite3_declare_vtab(db, sql); }
void *SI252aeb4a9d3dc2ff(sqlite3 *db, const char *name, void *module, void *arg, void (*destroy)(void *)) { return 0; } /* sqlite3_create_disposable_module */
void SIb739af05c351a5b0(void *module) { } /* sqlite3_dispose_module */

/* function context and values */

void *SI79f6c64948ab63d2(sqlite3_context *ctx, int n) { return sqlite3_aggregate_context(ctx, n); }
int SI12a7c0808f3f99f2(sqlite3_context *ctx) { return sqlite3_aggregate_count(ctx); }
int SIa0f9dd1158cbfb0c(sqlite3_value *v) { return sqlite3_value_type(v); }
const void *SI4abff63f9a080046(sqlite3_value *v) { return sqlite3_value_blob(v); }
int SIea8388f7613ed158(sqlite3_value *v) { return sqlite3_value_bytes(v); }
int SIe7632ce587b97772(sqlite3_value *v) { return sqlite3_value_bytes16(v); }
double SI863e1ae0679961f5(sqlite3_value *v) { return sqlite3_value_double(v); }
int SIf356c1132676af25(sqlite3_value *v) { return sqlite3_value_int(v); }
sqlite3_int64 SIe57aa77c8884d3f9(sqlite3_value *v) { return sqlite3_value_int64(v); }
const void *SI013768ea228eaf06(sqlite3_value *v, int *len) { const void *p = sqlite3_value_text(v); *len = sqlite3_value_bytes(v); return p; } /* sqlite3_value_text_interop */
const void *SIa8e1a742a358dc07(sqlite3_value *v, int *len) { const void *p = sqlite3_value_text16(v); *len = sqlite3_value_bytes16(v); return p; } /* sqlite3_value_text16_interop */
void SIfca3960780d005fa(sqlite3_context *ctx, const void *v, int n, void (*d)(void *)) { sqlite3_result_blob(ctx, v, n, d); }
void SI24bb313f312e2857(sqlite3_context *ctx, double v) { sqlite3_result_double(ctx, v); }
void SIca6f27da046939cc(sqlite3_context *ctx, const char *msg, int n) { sqlite3_result_error(ctx, msg, n); }
void SI36e67160052f7f69(sqlite3_context *ctx, const void *msg, int n) { sqlite3_result_error16(ctx, msg, n); }
void SI633e1c91fb9a8aa1(sqlite3_context *ctx, int code) { sqlite3_result_error_code(ctx, code); }
void SI943321d364f02e5d(sqlite3_context *ctx) { sqlite3_result_error_nomem(ctx); }
void SI69d8a1d378771295(sqlite3_context *ctx) { sqlite3_result_error_toobig(ctx); }
void SIcd6b4ac0aeff7202(sqlite3_context *ctx, int v) { sqlite3_result_int(ctx, v); }
void SI1527d54f96ad891e(sqlite3_context *ctx, sqlite3_int64 v) { sqlite3_result_int64(ctx, v); }
void SI21d24eac30bb9014(sqlite3_context *ctx) { sqlite3_result_null(ctx); }
void SI9196a02c851acbfb(sqlite3_context *ctx, const char *v, int n, void (*d)(void *)) { sqlite3_result_text(ctx, v, n, d); }
void SIc38599462746964c(sqlite3_context *ctx, const void *v, int n, void (*d)(void *)) { sqlite3_result_text16(ctx, v, n, d); }
void SI23e7cf9c8e559e93(sqlite3_context *ctx, sqlite3_value *v) { sqlite3_result_value(ctx, v); }
void SI4987aea8bdedf163(sqlite3_context *ctx, int n) { sqlite3_result_zeroblob(ctx, n); }

/* backup and blob */

sqlite3_backup *SI83d1cf4976f57337(sqlite3 *dst, const char *dstname, sqlite3 *src, const char *srcname) { return sqlite3_backup_init(dst, dstname, src, srcname); }
int SI8d676d5954c732bc(sqlite3_backup *b, int n) { return sqlite3_backup_step(b, n); }
int SI7cd7250399b1ea60(sqlite3_backup *b) { return sqlite3_backup_finish(b); } /* sqlite3_backup_finish_interop */
int SI9cb7692f61998485(sqlite3_backup *b) { return sqlite3_backup_pagecount(b); }
int SIa2a6050a8dbd3b7a(sqlite3_backup *b) { return sqlite3_backup_remaining(b); }
int SI327cfc7a6b1fd1fb(sqlite3 *db, const char *zdb, const char *table, const char *column, sqlite3_int64 row, int flags, sqlite3_blob **b) { return sqlite3_blob_open(db, zdb, table, column, row, flags, b); }
int SI1ae480d1861ed022(sqlite3_blob *b, sqlite3_int64 row) { return sqlite3_blob_reopen(b, row); }
int SIc28b5d2d1f102994(sqlite3_blob *b) { return sqlite3_blob_bytes(b); }
int SIe25e8f29ef2a78eb(sqlite3_blob *b, void *buf, int n, int off) { return sqlite3_blob_read(b, buf, n, off); }
int SI674c3bc07fc17979(sqlite3_blob *b, const void *buf, int n, int off) { return sqlite3_blob_write(b, buf, n, off); }
int SI00f2097672333949(sqlite3_blob *b) { return sqlite3_blob_close(b); }
int SIf8090240c1414098(sqlite3_blob *b) { return sqlite3_blob_close(b); } /* sqlite3_blob_close_interop */

/* sessions and change sets */

int SIf499bb5c421377e7(sqlite3 *db, const char *zdb, sqlite3_session **s) { return sqlite3session_create(db, zdb, s); }
void SI6901b186cfd089f2(sqlite3_session *s) { sqlite3session_delete(s); }
int SIef12447577961bdf(sqlite3_session *s, int enable) { return sqlite3session_enable(s, enable); }
int SI3efc17e9bbe52434(sqlite3_session *s, int indirect) { return sqlite3session_indirect(s, indirect); }
int SI72621cc08869a205(sqlite3_session *s, const char *table) { return sqlite3session_attach(s, table); }
void SI94d8f51c6c1db577(sqlite3_session *s, xfilter f, void *ctx) { sqlite3session_table_filter(s, f, ctx); }
int SIe6405dfd7b63ead9(sqlite3_session *s, int *n, void **p) { return sqlite3session_changeset(s, n, p); }
int SI88974d2e6bd51eff(sqlite3_session *s, xoutput out, void *p) { return sqlite3session_changeset_strm(s, out, p); }
int SIb4e97c410be9a2cf(sqlite3_session *s, int *n, void **p) { return sqlite3session_patchset(s, n, p); }
int SIdc6920f226dceb74(sqlite3_session *s, xoutput out, void *p) { return sqlite3session_patchset_strm(s, out, p); }
int SI75fe921d50a95fe0(sqlite3_session *s) { return sqlite3session_isempty(s); }
sqlite3_int64 SI7164645d0504ae24(sqlite3_session *s) { return sqlite3session_memory_used(s); }
int SIecd4a7ef4a5968a1(sqlite3_session *s, const char *fromdb, const char *table, char **err) { return sqlite3session_diff(s, fromdb, table, err); }
int SI1bc1bc471c8cd143(sqlite3_changeset_iter **it, int n, void *p) { return sqlite3changeset_start(it, n, p); }
int SI8162bd921f89d839(sqlite3_changeset_iter **it, int n, void *p, int flags) { return sqlite3changeset_start_v2(it, n, p, flags); }
int SI2b5f6f3d24eb7ba3(sqlite3_changeset_iter **it, xinput in, void *p) { return sqlite3changeset_start_strm(it, in, p); }
int SI2409c7e1eb500ce9(sqlite3_changeset_iter **it, xinput in, void *p, int flags) { return sqlite3changeset_start_v2_strm(it, in, p, flags); }
int SI783104ea11038afc(sqlite3_changeset_iter *it) { return sqlite3changeset_next(it); }
int SI588da80b6a264802(sqlite3_changeset_iter *it, const char **table, int *ncol, int *op, int *indirect) { return sqlite3changeset_op(it, table, ncol, op, indirect); }
int SI9517b76a4f0b657e(sqlite3_changeset_iter *it, unsigned char **pk, int *ncol) { return sqlite3changeset_pk(it, pk, ncol); }
int SIf21356bf3fa1a8ef(sqlite3_changeset_iter *it, int i, sqlite3_value **v) { return sqlite3changeset_old(it, i, v); }
int SI52058dea2268cd04(sqlite3_changeset_iter *it, int i, sqlite3_value **v) { return sqlite3changeset_new(it, i, v); }
int SI568a7d0a1f4d0ff4(sqlite3_changeset_iter *it, int i, sqlite3_value **v) { return sqlite3changeset_conflict(it, i, v); }
int SI5b2b3e8bff031a75(sqlite3_changeset_iter *it, int *n) { return sqlite3changeset_fk_conflicts(it, n); }
int SIf71b64d343ddea8b(sqlite3_changeset_iter *it) { return sqlite3changeset_finalize(it); }
int SI6cfa851319f410c1(int n, const void *p, int *nout, void **out) { return sqlite3changeset_invert(n, p, nout, out); }
int SI3d527d6e902c8427(xinput in, void *pin, xoutput out, void *pout) { return sqlite3changeset_invert_strm(in, pin, out, pout); }
int SI9662fa92cee70cf1(int na, void *a, int nb, void *b, int *nout, void **out) { return sqlite3changeset_concat(na, a, nb, b, nout, out); }
int SIec91f505db92f298(xinput ina, void *pa, xinput inb, void *pb, xoutput out, void *pout) { return sqlite3changeset_concat_strm(ina, pa, inb, pb, out, pout); }
int SIcc134e65c80c0c61(sqlite3 *db, int n, void *p, xfilter f, xconflict c, void *ctx) { return sqlite3changeset_apply(db, n, p, f, c, ctx); }
int SIf8b1716e85b0e192(sqlite3 *db, xinput in, void *p, xfilter f, xconflict c, void *ctx) { return sqlite3changeset_apply_strm(db, in, p, f, c, ctx); }
int SI5c7fb49466251e7d(sqlite3_changegroup **g) { return sqlite3changegroup_new(g); }
int SI979d7afd84d6f0ca(sqlite3_changegroup *g, int n, void *p) { return sqlite3changegroup_add(g, n, p); }
int SI150953dc62f0a879(sqlite3_changegroup *g, xinput in, void *p) { return sqlite3changegroup_add_strm(g, in, p); }
int SIc26100c97b176329(sqlite3_changegroup *g, int *n, void **p) { return sqlite3changegroup_output(g, n, p); }
int SI50a9b553ac0b2e2a(sqlite3_changegroup *g, xoutput out, void *p) { return sqlite3changegroup_output_strm(g, out, p); }
void SI12409cae6ddf2f1e(sqlite3_changegroup *g) { sqlite3changegroup_delete(g); }
