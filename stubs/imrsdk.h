/* Stand-in for the header of the native redirection SDK: the layouts and result codes of the
   types in src/, as the wrapper marshals them (sequential, Pack = 1; strings as char pointers). */
#ifndef IMRSDK_H
#define IMRSDK_H

#include <stdint.h>

typedef enum {
    IMR_SUCCESS = 0,
    IMR_ALREADY_INITIALIZED,
    IMR_UNSUPPORTED_PROTOCOL_VERSION,
    IMR_ENV_ERROR,
    IMR_INIT_FAILURE,
    IMR_SESSION_ALREADY_USED,
    IMR_SUCCESS_USING_PSK,
    IMR_FAILURE,
    IMR_NOT_CONFIGURE,
    IMR_DEVICE_BUSY,
    IMR_WP_ERROR,
    IMR_FW_NOT_ACTIVE,
    IMR_INVALID_STATE,
    IMR_STORAGE_ADD_FAILED,
    IMR_FEATURE_NOT_SUPPORTED
} IMRResult;

typedef enum { CLI_UNKNOWN, CLI_TCP, CLI_TLS } ClientType;
typedef enum { NO_PROXY } ProxyType;
typedef enum { SOL_LOOPBACK_NONE, SOL_LOOPBACK_LOCAL_ECHO } SOLLoopbackMode;

#pragma pack(push, 1)
typedef struct { uint16_t major, minor; } IMRVersion;
typedef struct { uint8_t b[16]; } GUID;
typedef struct { ClientType type; char ip[128]; GUID guid; } ClientInfo;
typedef struct { const char *user_name, *user_pswd; } TCPSessionParams;
typedef struct { uint32_t version; TCPSessionParams params; ProxyType proxy_type; } TCPSessionParamsEx;
typedef struct { uint16_t rx_timeout, tx_timeout, hb_timeout; } IDERTout;
typedef struct {
    uint16_t tx_over_timeout, tx_buf_timeout, hb_interval, fifo_rx_flush_timeout, rx_timeout;
} SOLTout;
typedef struct { uint8_t floppy, cdrom; } IDERDeviceState;
typedef IDERDeviceState IDERDeviceCmd;
typedef IDERDeviceState IDERDeviceResult;
typedef struct { uint32_t commands_sent; } IDERStatistics;
typedef struct {
    uint8_t ider_redirection, ider_recovery, sol_redirection, power_management, device_management;
} FeaturesSupported;
#pragma pack(pop)

#endif
