/*
 * Stand-in for the vendor EtherCAT master library "soem.dll" that 005_Conn (SoemDllFunc) calls.
 * It simulates one adapter and one slave (vendor id 1366) whose register memory is reached through
 * the SDO object 0x5C00: sub 1 start address, sub 2 operate word (0x0300+n read, 0x1000+n write),
 * sub 3 state, sub 4 remaining length, sub 5..36 data words. The memory starts at 0 and is seeded
 * from the identity file of the serial stand-in (SERVO_DRIVE_TXT, default drive.txt beside the
 * working folder: "address = value" lines).
 * Built by 005_Conn/Conn.csproj with gcc as soem.dll (an ELF shared object) beside Conn.dll.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct adapter {
    char name[128];
    char desc[128];
    struct adapter *next;
} adapter_t;

static uint16_t mem[65536];
static int16_t area[36]; /* sub 1..36 */
static int opened;
static int seeded;

static void seed(void)
{
    if (seeded) return;
    seeded = 1;
    const char *path = getenv("SERVO_DRIVE_TXT");
    FILE *f = fopen(path ? path : "drive.txt", "r");
    if (!f) return;
    char line[256];
    while (fgets(line, sizeof line, f)) {
        char *hash = strchr(line, '#');
        if (hash) *hash = 0;
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq = 0;
        long addr = strtol(line, NULL, 0);
        long val = strtol(eq + 1, NULL, 0);
        if (addr >= 0 && addr < 65536) mem[addr] = (uint16_t)val;
    }
    fclose(f);
}

adapter_t *ec_find_adapters(void)
{
    adapter_t *a = calloc(1, sizeof *a);
    strcpy(a->name, "standin0");
    strcpy(a->desc, "EtherCAT stand-in adapter");
    return a;
}

int ec_init(const char *ifname)
{
    (void)ifname;
    seed();
    opened = 1;
    return 1;
}

int ec_config_init(uint8_t usetable)
{
    (void)usetable;
    return opened ? 1 : 0;
}

int ec_close(void)
{
    opened = 0;
    return 0;
}

uint32_t EctGetSlaveVendID(uint16_t slave) { return slave == 1 ? 1366 : 0; }

/* Carries out the operate word just written to sub 2. */
static void operate(void)
{
    uint16_t word = (uint16_t)area[1];
    uint16_t start = (uint16_t)area[0];
    int mode = word & 0xFF00, n = word & 0x00FF;
    if ((mode != 0x0300 && mode != 0x1000) || n < 1 || n > 32) {
        area[2] = -2;
        return;
    }
    if ((int)start + n > 65536) {
        area[2] = -1;
        return;
    }
    for (int i = 0; i < n; i++) {
        if (mode == 0x0300) area[4 + i] = (int16_t)mem[start + i];
        else mem[start + i] = (uint16_t)area[4 + i];
    }
    area[2] = 0;
    area[3] = 0;
}

int ec_SDOread(uint16_t slave, uint16_t index, uint8_t sub, uint8_t ca, int *psize, void *p, int timeout)
{
    (void)timeout;
    if (!opened || slave != 1) return 0;
    if (index != 0x5C00 || sub < 1 || sub > 36) return -1;
    int words = ca ? 37 - sub : 1;
    if (*psize < words * 2) words = *psize / 2;
    memcpy(p, &area[sub - 1], (size_t)words * 2);
    *psize = words * 2;
    return 1;
}

int ec_SDOwrite(uint16_t slave, uint16_t index, uint8_t sub, uint8_t ca, int psize, const void *p, int timeout)
{
    (void)timeout;
    if (!opened || slave != 1) return 0;
    if (index != 0x5C00 || sub < 1 || sub > 36) return -1;
    int words = ca ? psize / 2 : 1;
    if (sub - 1 + words > 36) words = 37 - sub;
    memcpy(&area[sub - 1], p, (size_t)words * 2);
    if (sub <= 2 && sub - 1 + words >= 2) operate();
    return 1;
}
