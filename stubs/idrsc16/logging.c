/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * logging.c: the engine's log (job 2). Each operation of the stand-in reports what it does with
 * idrs_log(); the line goes to every registered logger whose level it reaches: a caller's ILogger
 * (CIDRSSetup_SetLoggerCallback, CIDRS_SetLoggerCallback), the console logger or the file logger.
 * The registry holds its loggers weakly: a logger that its owner destroyed is no longer called.
 */
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define MAX_LOGGERS 16

static struct { void *owner; obj *logger; int level; } g_loggers[MAX_LOGGERS];

static const char *severity_name(int severity)
{
    switch (severity) {
    case SEV_DEBUG: return "DEBUG";
    case SEV_INFO: return "INFO";
    case SEV_WARNING: return "WARNING";
    default: return "ERROR";
    }
}

/* One logger per owner (the engine setup, or an IDRS object); a null logger unregisters. */
static void logger_register(void *owner, obj *logger, int level)
{
    lock_engine();
    int free_slot = -1;
    for (int i = 0; i < MAX_LOGGERS; i++) {
        if (g_loggers[i].owner == owner && g_loggers[i].logger) {
            g_loggers[i].logger = NULL;
            free_slot = i;
        }
        if (free_slot < 0 && (!g_loggers[i].logger || !obj_ok(g_loggers[i].logger)))
            free_slot = i;
    }
    if (logger && free_slot >= 0) {
        g_loggers[free_slot].owner = owner;
        g_loggers[free_slot].logger = logger;
        g_loggers[free_slot].level = level;
    }
    unlock_engine();
}

void logger_unregister_all(void)
{
    lock_engine();
    memset(g_loggers, 0, sizeof g_loggers);
    unlock_engine();
}

static void append_line(const char *path, int severity, const char *message)
{
    FILE *f = fopen(path, "a");
    if (!f)
        return;
    fprintf(f, "[%s] %s\n", severity_name(severity), message);
    fclose(f);
}

static void send_to(obj *logger, int severity, obj *message)
{
    if (obj_is(logger, "CConsoleLogger")) {
        printf("[%s] %s\n", severity_name(severity), str_of(message));
        fflush(stdout);
    } else if (obj_is(logger, "CFileLogger")) {
        append_line(prop_str(logger, "FilePath"), severity, str_of(message));
    } else if (obj_ok(logger)) {
        cb_ILogger_OnReceivedMessage(logger, severity, message);
    }
}

void idrs_log(int severity, const char *fmt, ...)
{
    obj *targets[MAX_LOGGERS];
    int n = 0;
    lock_engine();
    for (int i = 0; i < MAX_LOGGERS; i++)
        if (obj_ok(g_loggers[i].logger) && severity >= g_loggers[i].level)
            targets[n++] = obj_retain(g_loggers[i].logger);
    unlock_engine();
    if (n == 0)
        return;
    char buf[1024];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(buf, sizeof buf, fmt, ap);
    va_end(ap);
    obj *message = str_new(buf);
    for (int i = 0; i < n; i++) {
        send_to(targets[i], severity, message);
        obj_release(targets[i]);
    }
    obj_release(message);
}

EXPORT void CIDRSSetup_SetLoggerCallback(void *pCallback, int evLevel, idrs_exception *e)
{
    (void)e;
    logger_register(global_obj("CIDRSSetup"), obj_ok(pCallback) ? pCallback : NULL, evLevel);
}

EXPORT void CIDRS_SetLoggerCallback(void *argCIDRS, void *plCallback, int evLevel, idrs_exception *e)
{
    obj *idrs = self_of(argCIDRS, e, "CIDRS_SetLoggerCallback");
    if (idrs)
        logger_register(idrs, obj_ok(plCallback) ? plCallback : NULL, evLevel);
}

EXPORT void CIDRS_Destroy(void *argCIDRS, idrs_exception *e)
{
    (void)e;
    if (obj_ok(argCIDRS) && ((obj *)argCIDRS)->refs == 1)
        logger_register(argCIDRS, NULL, 0);
    obj_release(argCIDRS);
}

EXPORT void CConsoleLogger_OnReceivedMessage(void *argCConsoleLogger, int evMessageSeverityLevel, void *strMessage, idrs_exception *e)
{
    obj *logger = self_of(argCConsoleLogger, e, "CConsoleLogger_OnReceivedMessage");
    if (logger)
        send_to(logger, evMessageSeverityLevel, strMessage);
}

EXPORT void CFileLogger_OnReceivedMessage(void *argCFileLogger, int evMessageSeverityLevel, void *strMessage, idrs_exception *e)
{
    obj *logger = self_of(argCFileLogger, e, "CFileLogger_OnReceivedMessage");
    if (logger)
        send_to(logger, evMessageSeverityLevel, strMessage);
}
