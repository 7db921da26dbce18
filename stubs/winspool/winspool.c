/* Stand-in for the Windows spooler (winspool.drv), which these machines lack; built as libwinspool.drv.so,
 * the name Mono loads for DllImport("winspool.drv"). It exports only the calls that RawPrinterHelper makes.
 * A printer is a subfolder of the folder named by WINSPOOL_DIR (unset: no printers); a file named "offline" in it marks it offline.
 * Each document, from StartDocPrinter to EndDocPrinter, becomes one new file in its printer's folder holding
 * exactly the bytes written. Errors are Win32 error codes, left in errno for Marshal.GetLastWin32Error. */
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_PRINTER_NAME 1801
#define PRINTER_ATTRIBUTE_WORK_OFFLINE 0x400
#define PRINTER_STATUS_OFFLINE 0x80

typedef uint32_t DWORD;
typedef struct {
    char *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName, *pComment, *pLocation;
    void *pDevMode;
    char *pSepFile, *pPrintProcessor, *pDatatype, *pParameters;
    void *pSecurityDescriptor;
    DWORD Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
} PRINTER_INFO_2A;
typedef struct { char *pDocName, *pOutputFile, *pDatatype; } DOC_INFO_1A;
typedef struct { char folder[4096]; int document; } PRINTER;


static int fail(int error) { errno = error; return 0; }

static int is_printer(const char *name, char *folder, size_t size)
{
    struct stat st;
    const char *spool = getenv("WINSPOOL_DIR");
    snprintf(folder, size, "%s/%s", spool ? spool : "", name);
    return spool && name[0] != '.' && stat(folder, &st) == 0 && S_ISDIR(st.st_mode);
}

int EnumPrintersA(DWORD flags, char *name, DWORD level, unsigned char *buffer, DWORD size, DWORD *needed, DWORD *returned)
{
    char folder[4096], offline[4200];
    struct dirent *entry;
    DWORD count = 0, strings = 0;
    DIR *dir = getenv("WINSPOOL_DIR") ? opendir(getenv("WINSPOOL_DIR")) : NULL;
    *returned = *needed = 0;
    if (!dir) return 1; /* no spooler folder: no printers */
    while ((entry = readdir(dir)))
        if (is_printer(entry->d_name, folder, sizeof folder)) { count++; strings += strlen(entry->d_name) + 1; }
    *needed = count * sizeof(PRINTER_INFO_2A) + strings;
    if (size < *needed) { closedir(dir); return fail(ERROR_INSUFFICIENT_BUFFER); }
    rewinddir(dir);
    PRINTER_INFO_2A *info = (PRINTER_INFO_2A *)buffer;
    char *text = (char *)(info + count);
    while ((entry = readdir(dir)) && *returned < count) {
        if (!is_printer(entry->d_name, folder, sizeof folder)) continue;
        PRINTER_INFO_2A *printer = &info[(*returned)++];
        memset(printer, 0, sizeof *printer);
        printer->pPrinterName = strcpy(text, entry->d_name);
        text += strlen(text) + 1;
        snprintf(offline, sizeof offline, "%s/offline", folder);
        if (access(offline, F_OK) == 0) {
            printer->Attributes = PRINTER_ATTRIBUTE_WORK_OFFLINE;
            printer->Status = PRINTER_STATUS_OFFLINE;
        }
    }
    closedir(dir);
    return 1;
}

int OpenPrinterA(char *name, PRINTER **handle, void *defaults)
{
    PRINTER printer;
    if (!name || !is_printer(name, printer.folder, sizeof printer.folder)) return fail(ERROR_INVALID_PRINTER_NAME);
    printer.document = -1;
    *handle = malloc(sizeof printer);
    **handle = printer;
    return 1;
}

int ClosePrinter(PRINTER *printer) { free(printer); return 1; }

DWORD StartDocPrinterA(PRINTER *printer, DWORD level, DOC_INFO_1A *info)
{
    static DWORD job;
    char path[4200];
    snprintf(path, sizeof path, "%s/job-XXXXXX", printer->folder);
    printer->document = mkstemp(path);
    return printer->document < 0 ? fail(errno) : ++job;
}

int StartPagePrinter(PRINTER *printer) { return 1; }

int WritePrinter(PRINTER *printer, void *bytes, DWORD count, DWORD *written)
{
    ssize_t n = write(printer->document, bytes, count);
    if (n < 0) return fail(errno);
    *written = (DWORD)n;
    return 1;
}

int EndPagePrinter(PRINTER *printer) { return 1; }

int EndDocPrinter(PRINTER *printer)
{
    int closed = close(printer->document) == 0;
    printer->document = -1;
    return closed ? 1 : fail(errno);
}
