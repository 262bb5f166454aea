/* Stand-in for a thermal ticket printer (a device): listens on 127.0.0.1 (port 9100 unless the
 * first argument says otherwise), appends every byte it receives to a file (second argument,
 * printer.out by default), answers one ACK (0x06) per printed ticket (<p> or ^XZ) and one X-On
 * (0x11) per status request <S1>. It answers nothing else. */
#include <arpa/inet.h>
#include <fcntl.h>
#include <netinet/in.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

static void serve(int client, int out)
{
    char buf[4096 + 3];
    size_t keep = 0; /* commands may be split across reads: the last 3 bytes are looked at again */
    ssize_t n;
    while ((n = read(client, buf + keep, 4096)) > 0) {
        size_t len = keep + (size_t)n;
        if (write(out, buf + keep, (size_t)n) != n) break;
        for (size_t i = 0; i < len; i++) {
            if (i + 3 <= len && i + 3 > keep && (!memcmp(buf + i, "<p>", 3) || !memcmp(buf + i, "^XZ", 3)))
                if (write(client, "\x06", 1) != 1) return;
            if (i + 4 <= len && i + 4 > keep && !memcmp(buf + i, "<S1>", 4))
                if (write(client, "\x11", 1) != 1) return;
        }
        keep = len < 3 ? len : 3;
        memmove(buf, buf + len - keep, keep);
    }
}

int main(int argc, char **argv)
{
    int port = argc > 1 ? atoi(argv[1]) : 9100;
    const char *file = argc > 2 ? argv[2] : "printer.out";
    int out = open(file, O_WRONLY | O_CREAT | O_APPEND, 0644);
    int s = socket(AF_INET, SOCK_STREAM, 0), one = 1;
    struct sockaddr_in a = { .sin_family = AF_INET, .sin_port = htons((unsigned short)port) };
    a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    setsockopt(s, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    if (out < 0 || bind(s, (struct sockaddr *)&a, sizeof a) || listen(s, 16)) { perror("printer"); return 1; }
    signal(SIGCHLD, SIG_IGN);
    for (;;) {
        int c = accept(s, NULL, NULL);
        if (c < 0) continue;
        if (fork() == 0) { close(s); serve(c, out); close(c); _exit(0); }
        close(c);
    }
}
