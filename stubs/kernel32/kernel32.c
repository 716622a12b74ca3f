/*
 * Stand-in for the Windows private-profile API of kernel32, which IniConfigFile imports and which
 * Mono on Linux does not have. Built as libkernel32.so beside the assemblies that load it.
 * It reads and writes the real INI file with the Windows rules: section and key names match
 * without regard to case; a null key deletes the section, a null value deletes the key; a new
 * section is appended at the end; lists are names ended by a zero byte with one more zero at the
 * end; values are cut to the buffer; lines starting with ';' are comments and are never listed;
 * a '\' in the file name is a '/'. Strings are ANSI (single-byte) as Mono hands them over.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct
{
    char **lines;
    int count;
} IniFile;

static void unix_path(const char *theFilename, char *thePath, size_t theSize)
{
    size_t i;
    for (i = 0; theFilename[i] && i + 1 < theSize; i++)
        thePath[i] = (theFilename[i] == '\\') ? '/' : theFilename[i];
    thePath[i] = 0;
}

/* Copies text without leading and trailing blanks into a new string. */
static char *trimmed(const char *theBegin, const char *theEnd)
{
    while (theBegin < theEnd && isspace((unsigned char)*theBegin)) theBegin++;
    while (theEnd > theBegin && isspace((unsigned char)theEnd[-1])) theEnd--;
    char *aText = malloc(theEnd - theBegin + 1);
    memcpy(aText, theBegin, theEnd - theBegin);
    aText[theEnd - theBegin] = 0;
    return aText;
}

static void ini_read(IniFile *theIni, const char *theFilename)
{
    char aPath[4096];
    unix_path(theFilename, aPath, sizeof aPath);
    theIni->lines = NULL;
    theIni->count = 0;

    FILE *aFile = fopen(aPath, "rb");
    if (!aFile) return;
    fseek(aFile, 0, SEEK_END);
    long aSize = ftell(aFile);
    fseek(aFile, 0, SEEK_SET);
    char *aText = malloc(aSize + 1);
    aSize = (long)fread(aText, 1, aSize, aFile);
    aText[aSize] = 0;
    fclose(aFile);

    theIni->lines = malloc(sizeof(char *) * (aSize + 1));
    char *aLine = aText;
    while (*aLine)
    {
        char *aEnd = strchr(aLine, '\n');
        if (!aEnd) aEnd = aLine + strlen(aLine);
        size_t aLength = aEnd - aLine;
        if (aLength > 0 && aLine[aLength - 1] == '\r') aLength--;
        char *aCopy = malloc(aLength + 1);
        memcpy(aCopy, aLine, aLength);
        aCopy[aLength] = 0;
        theIni->lines[theIni->count++] = aCopy;
        aLine = *aEnd ? aEnd + 1 : aEnd;
    }
    free(aText);
}

static int ini_write(IniFile *theIni, const char *theFilename)
{
    char aPath[4096];
    unix_path(theFilename, aPath, sizeof aPath);
    FILE *aFile = fopen(aPath, "wb");
    if (!aFile) return 0;
    for (int i = 0; i < theIni->count; i++) fprintf(aFile, "%s\r\n", theIni->lines[i]);
    fclose(aFile);
    return 1;
}

static void ini_free(IniFile *theIni)
{
    for (int i = 0; i < theIni->count; i++) free(theIni->lines[i]);
    free(theIni->lines);
}

/* The section name of a "[name]" line, or NULL for any other line. */
static char *section_of(const char *theLine)
{
    while (isspace((unsigned char)*theLine)) theLine++;
    if (*theLine != '[') return NULL;
    const char *aEnd = strchr(theLine, ']');
    return aEnd ? trimmed(theLine + 1, aEnd) : NULL;
}

static int is_entry(const char *theLine)
{
    while (isspace((unsigned char)*theLine)) theLine++;
    return *theLine && *theLine != ';' && *theLine != '[';
}

/* The key of a "key=value" line, or NULL where the line is none. */
static char *key_of(const char *theLine)
{
    const char *aEqual = strchr(theLine, '=');
    return (is_entry(theLine) && aEqual) ? trimmed(theLine, aEqual) : NULL;
}

/* Index of the header line of the section, or -1; *theEnd is set to the line after it. */
static int find_section(IniFile *theIni, const char *theSection, int *theEnd)
{
    int aStart = -1;
    for (int i = 0; i < theIni->count; i++)
    {
        char *aName = section_of(theIni->lines[i]);
        if (!aName) continue;
        int aMatch = strcasecmp(aName, theSection) == 0;
        free(aName);
        if (aStart >= 0)
        {
            *theEnd = i;
            return aStart;
        }
        if (aMatch) aStart = i;
    }
    *theEnd = theIni->count;
    return aStart;
}

static int find_key(IniFile *theIni, int theStart, int theEnd, const char *theKey)
{
    for (int i = theStart + 1; i < theEnd; i++)
    {
        char *aKey = key_of(theIni->lines[i]);
        int aMatch = aKey && strcasecmp(aKey, theKey) == 0;
        free(aKey);
        if (aMatch) return i;
    }
    return -1;
}

static void remove_lines(IniFile *theIni, int theStart, int theEnd)
{
    for (int i = theStart; i < theEnd; i++) free(theIni->lines[i]);
    memmove(&theIni->lines[theStart], &theIni->lines[theEnd], sizeof(char *) * (theIni->count - theEnd));
    theIni->count -= theEnd - theStart;
}

static void insert_line(IniFile *theIni, int theIndex, char *theLine)
{
    theIni->lines = realloc(theIni->lines, sizeof(char *) * (theIni->count + 1));
    memmove(&theIni->lines[theIndex + 1], &theIni->lines[theIndex], sizeof(char *) * (theIni->count - theIndex));
    theIni->lines[theIndex] = theLine;
    theIni->count++;
}

static char *join(const char *theFormat, const char *theFirst, const char *theSecond)
{
    char *aLine = malloc(strlen(theFirst) + strlen(theSecond) + 4);
    sprintf(aLine, theFormat, theFirst, theSecond);
    return aLine;
}

/* Copies the text into the buffer, cut to its size, and returns the count of characters copied. */
static int copy_value(const char *theText, char *theBuffer, int theSize)
{
    if (theSize <= 0) return 0;
    int aLength = (int)strlen(theText);
    if (aLength > theSize - 1) aLength = theSize - 1;
    memcpy(theBuffer, theText, aLength);
    theBuffer[aLength] = 0;
    return aLength;
}

/* Appends one name to a list of names ended by zero bytes; returns 0 once the buffer is full. */
static int add_to_list(const char *theName, char *theBuffer, int theSize, int *theUsed)
{
    int aLength = (int)strlen(theName);
    if (*theUsed + aLength + 2 > theSize) return 0;
    memcpy(theBuffer + *theUsed, theName, aLength + 1);
    *theUsed += aLength + 1;
    return 1;
}

static int end_list(char *theBuffer, int theSize, int theUsed)
{
    if (theSize < 2) return 0;
    if (theUsed == 0) theBuffer[theUsed++] = 0;
    theBuffer[theUsed] = 0;
    return theUsed;
}

int WritePrivateProfileString(const char *theSection, const char *theKey, const char *theValue, const char *theFilename)
{
    IniFile aIni;
    int aEnd;

    if (!theSection || !theFilename) return 0;
    ini_read(&aIni, theFilename);
    int aStart = find_section(&aIni, theSection, &aEnd);

    if (!theKey)
    {
        if (aStart >= 0) remove_lines(&aIni, aStart, aEnd);
    }
    else if (aStart < 0)
    {
        if (theValue)
        {
            insert_line(&aIni, aIni.count, join("[%s]%s", theSection, ""));
            insert_line(&aIni, aIni.count, join("%s=%s", theKey, theValue));
        }
    }
    else
    {
        int aLine = find_key(&aIni, aStart, aEnd, theKey);
        if (aLine >= 0 && !theValue) remove_lines(&aIni, aLine, aLine + 1);
        else if (aLine >= 0)
        {
            free(aIni.lines[aLine]);
            aIni.lines[aLine] = join("%s=%s", theKey, theValue);
        }
        else if (theValue)
        {
            /* A new key follows the last entry of its section, ahead of trailing blank lines and comments. */
            int aAfter = aStart + 1;
            for (int i = aStart + 1; i < aEnd; i++)
                if (is_entry(aIni.lines[i])) aAfter = i + 1;
            insert_line(&aIni, aAfter, join("%s=%s", theKey, theValue));
        }
    }

    int aResult = ini_write(&aIni, theFilename);
    ini_free(&aIni);
    return aResult;
}

int GetPrivateProfileString(const char *theSection, const char *theKey, const char *theDefault, char *theValue, int theSize, const char *theFilename)
{
    IniFile aIni;
    int aEnd;
    int aResult;

    ini_read(&aIni, theFilename);
    int aStart = find_section(&aIni, theSection, &aEnd);
    int aLine = aStart >= 0 ? find_key(&aIni, aStart, aEnd, theKey) : -1;
    if (aLine >= 0)
    {
        char *aValue = trimmed(strchr(aIni.lines[aLine], '=') + 1, aIni.lines[aLine] + strlen(aIni.lines[aLine]));
        aResult = copy_value(aValue, theValue, theSize);
        free(aValue);
    }
    else aResult = copy_value(theDefault ? theDefault : "", theValue, theSize);
    ini_free(&aIni);
    return aResult;
}

int GetPrivateProfileSectionNames(char *theValue, int theSize, const char *theFilename)
{
    IniFile aIni;
    int aUsed = 0;

    ini_read(&aIni, theFilename);
    for (int i = 0; i < aIni.count; i++)
    {
        char *aName = section_of(aIni.lines[i]);
        if (!aName) continue;
        int aAdded = add_to_list(aName, theValue, theSize, &aUsed);
        free(aName);
        if (!aAdded) break;
    }
    ini_free(&aIni);
    return end_list(theValue, theSize, aUsed);
}

int GetPrivateProfileSection(const char *theSection, char *theValue, int theSize, const char *theFilename)
{
    IniFile aIni;
    int aEnd;
    int aUsed = 0;

    ini_read(&aIni, theFilename);
    int aStart = find_section(&aIni, theSection, &aEnd);
    for (int i = aStart + 1; aStart >= 0 && i < aEnd; i++)
    {
        if (!is_entry(aIni.lines[i])) continue;
        char *aEntry = trimmed(aIni.lines[i], aIni.lines[i] + strlen(aIni.lines[i]));
        int aAdded = add_to_list(aEntry, theValue, theSize, &aUsed);
        free(aEntry);
        if (!aAdded) break;
    }
    ini_free(&aIni);
    return end_list(theValue, theSize, aUsed);
}
