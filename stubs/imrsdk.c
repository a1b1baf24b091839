/* Stand-in for imrsdk_x64.dll, the native redirection SDK, built as libimrsdk_x64.dll.so.
   Clients, settings and sessions are kept in memory. The remote device that each client stands
   for is a plain stand-in inside this library: it presents a self-signed certificate named after
   the client's ip, has a floppy and a cdrom drive, supports IDE-R and SOL redirection and nothing
   else, and in SOL takes the text it is sent, answering nothing, or, in LocalEcho mode, hands it
   back as incoming text. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "imrsdk.h"

enum { ANY, IDER, SOL };

typedef struct Client {
    uint32_t id;
    ClientInfo info;
    int ider_open, sol_open;
    IDERDeviceState drives;
    IDERStatistics stats;
    SOLLoopbackMode loopback;
    uint8_t *incoming;
    int incoming_len;
    struct Client *next;
} Client;

static struct {
    int initialized, accept_self_signed;
    uint32_t last_id;
    Client *clients;
    char root_cert[4096], common_name[128];
} sdk;

static const char *const texts[] = {
    [IMR_SUCCESS] = "Success",
    [IMR_ALREADY_INITIALIZED] = "The SDK is already initialized",
    [IMR_UNSUPPORTED_PROTOCOL_VERSION] = "Unsupported protocol version",
    [IMR_ENV_ERROR] = "Environment error",
    [IMR_INIT_FAILURE] = "Initialization failed",
    [IMR_SESSION_ALREADY_USED] = "A session of this kind is already open to the client",
    [IMR_SUCCESS_USING_PSK] = "Success, using a pre-shared key",
    [IMR_FAILURE] = "Failure",
    [IMR_NOT_CONFIGURE] = "The device is not configured",
    [IMR_DEVICE_BUSY] = "The device is busy",
    [IMR_WP_ERROR] = "Write protection error",
    [IMR_FW_NOT_ACTIVE] = "The firmware is not active",
    [IMR_INVALID_STATE] = "Invalid state",
    [IMR_STORAGE_ADD_FAILED] = "Adding the storage failed",
    [IMR_FEATURE_NOT_SUPPORTED] = "The feature is not supported",
};

static Client **link_of(uint32_t id)
{
    Client **p = &sdk.clients;
    while (*p && (*p)->id != id)
        p = &(*p)->next;
    return p;
}

/* Finds the client; with IDER or SOL, that session must be open. */
static IMRResult lookup(uint32_t id, int session, Client **c)
{
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    *c = *link_of(id);
    if (!*c)
        return IMR_FAILURE;
    if ((session == IDER && !(*c)->ider_open) || (session == SOL && !(*c)->sol_open))
        return IMR_INVALID_STATE;
    return IMR_SUCCESS;
}

/* A session opens once a client; a TLS client's self-signed certificate must be trusted and
   named as the expected common name, where one was set. */
static IMRResult open_session(uint32_t id, int session, Client **c)
{
    IMRResult r = lookup(id, ANY, c);
    if (r != IMR_SUCCESS)
        return r;
    if (session == IDER ? (*c)->ider_open : (*c)->sol_open)
        return IMR_SESSION_ALREADY_USED;
    if ((*c)->info.type == CLI_TLS
        && ((!sdk.root_cert[0] && !sdk.accept_self_signed)
            || (sdk.common_name[0] && strcmp(sdk.common_name, (*c)->info.ip) != 0)))
        return IMR_FAILURE;
    return IMR_SUCCESS;
}

static void free_client(Client *c)
{
    free(c->incoming);
    free(c);
}

static void drop_all_clients(void)
{
    while (sdk.clients) {
        Client *c = sdk.clients;
        sdk.clients = c->next;
        free_client(c);
    }
}

IMRResult IMR_Init(IMRVersion *version, const char *ini_file)
{
    (void)ini_file;
    version->major = 1;
    version->minor = 0;
    if (sdk.initialized)
        return IMR_ALREADY_INITIALIZED;
    sdk.initialized = 1;
    return IMR_SUCCESS;
}

IMRResult IMR_Close(void)
{
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    drop_all_clients();
    memset(&sdk, 0, sizeof sdk);
    return IMR_SUCCESS;
}

IMRResult IMR_AddClient(ClientType type, const char *ip, const GUID *guid, uint32_t *id)
{
    Client *c;
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    c = calloc(1, sizeof *c);
    c->info.type = type;
    snprintf(c->info.ip, sizeof c->info.ip, "%s", ip);
    c->info.guid = *guid;
    c->id = *id = ++sdk.last_id;
    c->next = sdk.clients;
    sdk.clients = c;
    return IMR_SUCCESS;
}

IMRResult IMR_RemoveClient(uint32_t id)
{
    Client *c;
    IMRResult r = lookup(id, ANY, &c);
    if (r != IMR_SUCCESS)
        return r;
    *link_of(id) = c->next;
    free_client(c);
    return IMR_SUCCESS;
}

IMRResult IMR_RemoveAllClients(void)
{
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    drop_all_clients();
    return IMR_SUCCESS;
}

IMRResult IMR_GetClientInfo(uint32_t id, ClientInfo *info)
{
    Client *c;
    IMRResult r = lookup(id, ANY, &c);
    if (r == IMR_SUCCESS)
        *info = c->info;
    return r;
}

IMRResult IMR_SetCertificateInfo(const char *root_cert, const char *private_cert, const char *cert_pass)
{
    (void)private_cert;
    (void)cert_pass;
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    snprintf(sdk.root_cert, sizeof sdk.root_cert, "%s", root_cert ? root_cert : "");
    return IMR_SUCCESS;
}

IMRResult IMR_SetClientCertificate(const char *common_name)
{
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    snprintf(sdk.common_name, sizeof sdk.common_name, "%s", common_name ? common_name : "");
    return IMR_SUCCESS;
}

IMRResult IMR_SetAcceptSelfSignedCertificate(int accept)
{
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    sdk.accept_self_signed = accept;
    return IMR_SUCCESS;
}

IMRResult IMR_IDEROpenTCPSessionEx(uint32_t id, TCPSessionParamsEx *params, IDERTout *touts,
                                   const char *drive0, const char *drive1)
{
    Client *c;
    IMRResult r = open_session(id, IDER, &c);
    (void)params, (void)touts, (void)drive0, (void)drive1;
    if (r != IMR_SUCCESS)
        return r;
    c->ider_open = 1;
    c->drives = (IDERDeviceState){ 0, 0 };
    c->stats.commands_sent = 0;
    return IMR_SUCCESS;
}

IMRResult IMR_IDERSetDeviceState(uint32_t id, const IDERDeviceCmd *cmd, IDERDeviceResult *result)
{
    Client *c;
    IMRResult r = lookup(id, IDER, &c);
    if (r != IMR_SUCCESS)
        return r;
    *result = c->drives = *cmd;
    c->stats.commands_sent++;
    return IMR_SUCCESS;
}

IMRResult IMR_IDERGetDeviceState(uint32_t id, IDERDeviceState *state)
{
    Client *c;
    IMRResult r = lookup(id, IDER, &c);
    if (r == IMR_SUCCESS)
        *state = c->drives;
    return r;
}

IMRResult IMR_IDERGetSessionStatistics(uint32_t id, IDERStatistics *stat)
{
    Client *c;
    IMRResult r = lookup(id, ANY, &c);
    if (r == IMR_SUCCESS)
        *stat = c->stats;
    return r;
}

IMRResult IMR_IDERClientFeatureSupported(uint32_t id, FeaturesSupported *supported)
{
    Client *c;
    IMRResult r = lookup(id, ANY, &c);
    if (r == IMR_SUCCESS)
        *supported = (FeaturesSupported){ .ider_redirection = 1, .sol_redirection = 1 };
    return r;
}

IMRResult IMR_IDERCloseSession(uint32_t id)
{
    Client *c;
    IMRResult r = lookup(id, IDER, &c);
    if (r == IMR_SUCCESS)
        c->ider_open = 0;
    return r;
}

/* The stand-in device takes every mode it is asked for, so *loopback already holds the mode in
   force and is left as it is. */
IMRResult IMR_SOLOpenTCPSessionEx(uint32_t id, TCPSessionParamsEx params, SOLTout touts,
                                  SOLLoopbackMode *loopback)
{
    Client *c;
    IMRResult r = open_session(id, SOL, &c);
    (void)params, (void)touts;
    if (r != IMR_SUCCESS)
        return r;
    c->sol_open = 1;
    c->loopback = *loopback;
    c->incoming_len = 0;
    return IMR_SUCCESS;
}

IMRResult IMR_SOLCloseSession(uint32_t id)
{
    Client *c;
    IMRResult r = lookup(id, SOL, &c);
    if (r == IMR_SUCCESS)
        c->sol_open = 0;
    return r;
}

IMRResult IMR_SOLSendText(uint32_t id, const uint8_t *data, int len)
{
    Client *c;
    IMRResult r = lookup(id, SOL, &c);
    if (r != IMR_SUCCESS)
        return r;
    if (c->loopback == SOL_LOOPBACK_LOCAL_ECHO && len > 0) {
        c->incoming = realloc(c->incoming, c->incoming_len + len);
        memcpy(c->incoming + c->incoming_len, data, len);
        c->incoming_len += len;
    }
    return IMR_SUCCESS;
}

IMRResult IMR_SOLReceiveText(uint32_t id, uint8_t *data, int *len)
{
    Client *c;
    int n = *len;
    IMRResult r = lookup(id, SOL, &c);
    *len = 0;
    if (r != IMR_SUCCESS)
        return r;
    if (n > c->incoming_len)
        n = c->incoming_len;
    memcpy(data, c->incoming, n);
    memmove(c->incoming, c->incoming + n, c->incoming_len - n);
    c->incoming_len -= n;
    *len = n;
    return IMR_SUCCESS;
}

/* Writes the text of r as an ANSI string into the caller's buffer. */
IMRResult IMR_GetErrorString(IMRResult r, char *str)
{
    if (!sdk.initialized)
        return IMR_INVALID_STATE;
    if ((unsigned)r >= sizeof texts / sizeof texts[0])
        return IMR_FAILURE;
    strcpy(str, texts[r]);
    return IMR_SUCCESS;
}
