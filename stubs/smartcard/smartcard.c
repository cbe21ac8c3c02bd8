/*
 * Stand-in for a smart-card reader holding one policy card; it is not the Windows winscard.dll
 * nor the CRT-288 vendor library, only what RaldaVia.SmartCard calls of them. Built twice, as
 * libwinscard.so (PC/SC, winscard.dll's wide-character functions with the Windows SDK's types)
 * and as libCRT_288.so (the CRT-288 'Q' commands), both found by Mono through LD_LIBRARY_PATH.
 *
 * The card's owner file is the file named by POLICY_CARD_FILE: with no variable or no file the
 * reader is empty; an empty file is a card without the owner file. The card answers SELECT of its
 * policy application and of the owner file, READ BINARY at the offset asked; any other command
 * gets 6D 00.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SCARD_S_SUCCESS 0x00000000u
#define SCARD_E_INSUFFICIENT_BUFFER 0x80100008u
#define SCARD_E_NO_SMARTCARD 0x8010000Cu
#define SCARD_E_UNSUPPORTED_FEATURE 0x80100022u
#define SCARD_E_INVALID_HANDLE 0x80100003u
#define SCARD_ATTR_ATR_STRING 0x00090303u
#define SCARD_STATE_EMPTY 0x00000010u
#define SCARD_STATE_PRESENT 0x00000020u
#define SCARD_PROTOCOL_T0 1u
#define SCARD_PROTOCOL_T1 2u

/* The identifiers that PolicyCard selects. */
static const uint8_t policy_application[] = { 0xA0, 0x00, 0x00, 0x06, 0x43, 0x01, 0x01 };
static const uint8_t owner_file[] = { 0x02, 0x01 };
static const uint8_t atr[] = { 0x3B, 0x80, 0x80, 0x01, 0x01 };
static const char reader_name[] = "Stand-in Policy Card Reader 0";

/* The card: present, its owner file (NULL when it has none) and what is selected. */
static int card_present;
static uint8_t *file_data;
static long file_size;
static int application_selected, file_selected;

static void load_card(void)
{
    const char *path = getenv("POLICY_CARD_FILE");
    FILE *f = path ? fopen(path, "rb") : NULL;
    free(file_data);
    file_data = NULL;
    file_size = 0;
    card_present = f != NULL;
    if (!f)
        return;
    fseek(f, 0, SEEK_END);
    file_size = ftell(f);
    fseek(f, 0, SEEK_SET);
    if (file_size > 0) {
        file_data = malloc(file_size);
        if (fread(file_data, 1, file_size, f) != (size_t)file_size)
            file_size = 0;
    }
    fclose(f);
}

static uint32_t status(uint8_t *out, uint32_t length, uint8_t sw1, uint8_t sw2)
{
    out[length] = sw1;
    out[length + 1] = sw2;
    return length + 2;
}

/* Runs one command APDU; out has room for capacity bytes, data and SW1 SW2. */
static uint32_t card_command(const uint8_t *in, uint32_t in_length, uint8_t *out, uint32_t capacity)
{
    if (in_length < 4 || capacity < 2)
        return 0;
    uint8_t ins = in[1], p1 = in[2];
    uint32_t lc = in_length > 5 ? in[4] : 0;
    const uint8_t *data = in + 5;

    if (in[0] == 0x00 && ins == 0xA4 && lc > 0 && 5 + lc <= in_length) {
        if (p1 == 0x04) {
            application_selected = lc == sizeof policy_application && !memcmp(data, policy_application, lc);
            file_selected = 0;
            return application_selected ? status(out, 0, 0x90, 0x00) : status(out, 0, 0x6A, 0x82);
        }
        file_selected = application_selected && file_data && lc == sizeof owner_file && !memcmp(data, owner_file, lc);
        return file_selected ? status(out, 0, 0x90, 0x00) : status(out, 0, 0x6A, 0x82);
    }
    if (in[0] == 0x00 && ins == 0xB0 && in_length == 5) {
        long offset = (p1 << 8) | in[3];
        long wanted = in[4] ? in[4] : 256;
        if (!file_selected)
            return status(out, 0, 0x69, 0x86);
        if (offset >= file_size)
            return status(out, 0, 0x6B, 0x00);
        if (wanted > file_size - offset)
            wanted = file_size - offset;
        if (wanted > (long)capacity - 2)
            wanted = capacity - 2;
        memcpy(out, file_data + offset, wanted);
        return status(out, (uint32_t)wanted, 0x90, 0x00);
    }
    return status(out, 0, 0x6D, 0x00);
}

/* PC/SC */

typedef struct {
    const uint16_t *szReader;
    void *pvUserData;
    uint32_t dwCurrentState;
    uint32_t dwEventState;
    uint32_t cbAtr;
    uint8_t rgbAtr[36];
} SCARD_READERSTATEW;

typedef struct {
    uint32_t dwProtocol;
    uint32_t cbPciLength;
} SCARD_IO_REQUEST;

uint32_t SCardEstablishContext(uint32_t scope, void *reserved1, void *reserved2, intptr_t *context)
{
    *context = 1;
    return SCARD_S_SUCCESS;
}

uint32_t SCardReleaseContext(intptr_t context)
{
    return context ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

uint32_t SCardCancel(intptr_t context)
{
    return SCARD_S_SUCCESS;
}

uint32_t SCardListReadersW(intptr_t context, const uint16_t *groups, uint16_t *readers, uint32_t *length)
{
    uint32_t needed = sizeof reader_name + 1;  /* the name, its null and the list's null */
    if (readers) {
        if (*length < needed)
            return SCARD_E_INSUFFICIENT_BUFFER;
        for (uint32_t i = 0; i < needed; i++)
            readers[i] = i < sizeof reader_name ? (uint8_t)reader_name[i] : 0;
    }
    *length = needed;
    return SCARD_S_SUCCESS;
}

uint32_t SCardGetStatusChangeW(intptr_t context, uint32_t timeout, SCARD_READERSTATEW *states, uint32_t count)
{
    load_card();
    for (uint32_t i = 0; i < count; i++) {
        states[i].dwEventState = card_present ? SCARD_STATE_PRESENT : SCARD_STATE_EMPTY;
        states[i].cbAtr = card_present ? sizeof atr : 0;
        memcpy(states[i].rgbAtr, atr, states[i].cbAtr);
    }
    return SCARD_S_SUCCESS;
}

uint32_t SCardConnectW(intptr_t context, const uint16_t *reader, uint32_t share, uint32_t protocols, intptr_t *card, uint32_t *active)
{
    load_card();
    if (!card_present)
        return SCARD_E_NO_SMARTCARD;
    application_selected = file_selected = 0;
    *card = 1;
    *active = (protocols & SCARD_PROTOCOL_T1) ? SCARD_PROTOCOL_T1 : SCARD_PROTOCOL_T0;
    return SCARD_S_SUCCESS;
}

uint32_t SCardGetAttrib(intptr_t card, uint32_t attribute, uint8_t *value, uint32_t *length)
{
    if (attribute != SCARD_ATTR_ATR_STRING)
        return SCARD_E_UNSUPPORTED_FEATURE;
    if (value) {
        if (*length < sizeof atr)
            return SCARD_E_INSUFFICIENT_BUFFER;
        memcpy(value, atr, sizeof atr);
    }
    *length = sizeof atr;
    return SCARD_S_SUCCESS;
}

uint32_t SCardTransmit(intptr_t card, const SCARD_IO_REQUEST *send_pci, const uint8_t *send, uint32_t send_length,
                       SCARD_IO_REQUEST *recv_pci, uint8_t *recv, uint32_t *recv_length)
{
    if (!card_present)
        return SCARD_E_NO_SMARTCARD;
    *recv_length = card_command(send, send_length, recv, *recv_length);
    return *recv_length ? SCARD_S_SUCCESS : SCARD_E_INSUFFICIENT_BUFFER;
}

uint32_t SCardControl(intptr_t card, uint32_t code, const uint8_t *in, uint32_t in_length, uint8_t *out, uint32_t out_size, uint32_t *returned)
{
    *returned = 0;
    return SCARD_E_UNSUPPORTED_FEATURE;
}

uint32_t SCardBeginTransaction(intptr_t card)
{
    return SCARD_S_SUCCESS;
}

uint32_t SCardEndTransaction(intptr_t card, uint32_t disposition)
{
    return SCARD_S_SUCCESS;
}

uint32_t SCardDisconnect(intptr_t card, uint32_t disposition)
{
    application_selected = file_selected = 0;
    return SCARD_S_SUCCESS;
}

/* CRT-288 */

uint32_t CRT288KROpen(const char *port)
{
    return port && (port[0] == 'C' || port[0] == 'c') && (port[1] == 'O' || port[1] == 'o') && (port[2] == 'M' || port[2] == 'm') ? 1 : 0;
}

uint32_t CRT288KUOpen(void)
{
    return 2;
}

int CRT288KRClose(uint32_t handle)
{
    return handle == 1 ? 0 : -1;
}

int CRT288KUClose(uint32_t handle)
{
    return handle == 2 ? 0 : -1;
}

static int execute(uint32_t handle, uint8_t command, uint8_t mode, uint16_t send_length, const uint8_t *send,
                   uint8_t *reply, uint8_t *error, uint8_t *error2, uint16_t *recv_size, uint8_t *recv)
{
    uint16_t capacity = *recv_size;
    *recv_size = 0;
    if (!handle)
        return -1;
    load_card();
    if (command != 'Q' || (mode != '2' && mode != '1' && !card_present)) {
        /* No card in the reader, or a command it does not know: 'N' with error "60". */
        *reply = 'N';
        *error = '6';
        *error2 = '0';
        return 0;
    }
    *reply = 'P';
    switch (mode) {
    case '0':  /* cold reset: the protocol ('0' T0, '1' T1) and the ATR */
        application_selected = file_selected = 0;
        recv[0] = '1';
        memcpy(recv + 1, atr, sizeof atr);
        *recv_size = 1 + sizeof atr;
        break;
    case '1':  /* power off */
        application_selected = file_selected = 0;
        break;
    case '2':  /* status: '0' a card in the reader, 'E' empty */
        recv[0] = card_present ? '0' : 'E';
        *recv_size = 1;
        break;
    case '9':  /* APDU */
        *recv_size = (uint16_t)card_command(send, send_length, recv, capacity);
        break;
    default:
        *reply = 'N';
        *error = '0';
        *error2 = '1';
    }
    return 0;
}

int RS232_ExeCommand(uint32_t handle, uint8_t command, uint8_t mode, uint16_t send_length, const uint8_t *send,
                     uint8_t *reply, uint8_t *error, uint8_t *error2, uint16_t *recv_size, uint8_t *recv)
{
    return handle == 1 ? execute(handle, command, mode, send_length, send, reply, error, error2, recv_size, recv) : -1;
}

int USB_ExeCommand(uint32_t handle, uint8_t command, uint8_t mode, uint16_t send_length, const uint8_t *send,
                   uint8_t *reply, uint8_t *error, uint8_t *error2, uint16_t *recv_size, uint8_t *recv)
{
    return handle == 2 ? execute(handle, command, mode, send_length, send, reply, error, error2, recv_size, recv) : -1;
}
