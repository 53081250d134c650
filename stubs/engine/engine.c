/*
 * Stand-in for the native model engines (openmi_rs_engine.dll, openmi_cs_engine.dll), which
 * cannot be had here. Built as libopenmi_rs_engine.so and libopenmi_cs_engine.so beside each
 * server program. It is not a model: it reads its start time from the SDK config file's
 * Properties section (OpenWEB_SDK.ArgDouble.HorizonStartModJulian), steps by one hour, and
 * after step k sets every output j to 2 * input[j modulo input count] + k, so what comes out
 * follows what went in. Each input is next needed at the time of the next step.
 * Times are absolute modified Julian days. A config it cannot read gives -1, with the reason
 * from OPENWEB_EXCEPTION.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define STEP (1.0 / 24.0)

static double start_time;
static int steps;
static char last_error[256];

int OPENWEB_PING(void)
{
    return 42;
}

int OPENWEB_EXCEPTION(char *message, int max_length)
{
    strncpy(message, last_error, max_length);
    message[max_length] = '\0';
    return 0;
}

static double fail(const char *what, const char *path)
{
    snprintf(last_error, sizeof last_error, "%s: %s", what, path);
    return -1;
}

static void compute(int input_size, const double *input, int input_count, double *next_input_times,
                    int output_size, double *output)
{
    double time = start_time + steps * STEP;
    for (int i = 0; i < input_count; i++)
        next_input_times[i] = time + STEP;
    for (int j = 0; j < output_size; j++)
        output[j] = (input_size > 0 ? 2 * input[j % input_size] : 0) + steps;
}

/* Reads the start time from the lines "key" "value" that follow "Properties" N. */
double OPENWEB_INITIALISE(const char *config_path, int *input_count, double *next_input_times,
                          int *output_size, double *output, int config_path_length)
{
    static const char key[] = "\"OpenWEB_SDK.ArgDouble.HorizonStartModJulian\"";
    char path[4096], line[4096];
    int count = 0, found = 0;
    snprintf(path, sizeof path, "%.*s", config_path_length, config_path);
    FILE *file = fopen(path, "r");
    if (file == NULL)
        return fail("Cannot open SDK config file", path);
    if (fgets(line, sizeof line, file) == NULL || sscanf(line, "\"Properties\" %d", &count) != 1)
    {
        fclose(file);
        return fail("No Properties section in SDK config file", path);
    }
    for (int i = 0; i < count && !found && fgets(line, sizeof line, file) != NULL; i++)
    {
        if (strncmp(line, key, sizeof key - 1) == 0)
            found = sscanf(line + sizeof key - 1, " \"%lf\"", &start_time) == 1;
    }
    fclose(file);
    if (!found)
        return fail("No OpenWEB_SDK.ArgDouble.HorizonStartModJulian property in SDK config file", path);
    steps = 0;
    last_error[0] = '\0';
    compute(0, NULL, *input_count, next_input_times, *output_size, output);
    return start_time;
}

double OPENWEB_DOTIMESTEP(double *time_in, int *input_size, double *input, int *input_count,
                          double *next_input_times, int *output_size, double *output)
{
    steps++;
    compute(*input_size, input, *input_count, next_input_times, *output_size, output);
    return start_time + steps * STEP;
}

int OPENWEB_FINISH(void)
{
    steps = 0;
    return 0;
}
