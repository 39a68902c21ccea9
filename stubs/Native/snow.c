/* Stand-in for the Windows OpenGL, GLU, GDI, user32, kernel32 and IME entry points Snow calls: the renderer draws nothing; gluUnProject maps points for real. */
#include <fcntl.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef void *HANDLE;

/* opengl32: immediate-mode calls accepted and dropped. */
void glBegin(unsigned mode) {}
void glEnd(void) {}
void glVertex2d(double x, double y) {}
void glVertex3d(double x, double y, double z) {}
void glNormal3d(double x, double y, double z) {}
void glTexCoord2d(double s, double t) {}
void glColor3d(double r, double g, double b) {}
void glColor3ub(unsigned char r, unsigned char g, unsigned char b) {}
void glColor4d(double r, double g, double b, double a) {}
void glColor4ub(unsigned char r, unsigned char g, unsigned char b, unsigned char a) {}
void glLoadIdentity(void) {}
void glLoadMatrixd(const double *m) {}
void glMultMatrixd(const double *m) {}
void glMatrixMode(unsigned mode) {}
void glPushMatrix(void) {}
void glPopMatrix(void) {}
void glPushAttrib(unsigned mask) {}
void glPopAttrib(void) {}
void glRotated(double a, double x, double y, double z) {}
void glScaled(double x, double y, double z) {}
void glTranslated(double x, double y, double z) {}
void glViewport(int x, int y, int w, int h) {}
void glClear(unsigned mask) {}
void glClearColor(float r, float g, float b, float a) {}
void glClearDepth(double d) {}
void glBlendFunc(unsigned s, unsigned d) {}
void glDepthFunc(unsigned f) {}
void glEnable(unsigned cap) {}
void glDisable(unsigned cap) {}
unsigned char glIsEnabled(unsigned cap) { return 0; }
void glFlush(void) {}
void glFinish(void) {}
void glLineStipple(int factor, unsigned short pattern) {}
void glPolygonStipple(const unsigned char *mask) {}
void glShadeModel(unsigned mode) {}
void glLightfv(unsigned light, unsigned name, const float *v) {}
void glMaterialf(unsigned face, unsigned name, float v) {}
void glMaterialfv(unsigned face, unsigned name, const float *v) {}
void glPixelStorei(unsigned name, int v) {}
void glRasterPos3d(double x, double y, double z) {}
void glDrawPixels(int w, int h, unsigned format, unsigned type, const void *pixels) {}
void glTexImage2D(unsigned target, int level, int internal, int w, int h, int border, unsigned format, unsigned type, const void *pixels) {}
void glTexParameteri(unsigned target, unsigned name, int v) {}
void glBindTexture(unsigned target, unsigned texture) {}
void glInitNames(void) {}
void glLoadName(unsigned name) {}
void glPushName(unsigned name) {}
void glPopName(void) {}
void glSelectBuffer(int size, unsigned *buffer) {}
int glRenderMode(unsigned mode) { return 0; }
void glNewList(unsigned list, unsigned mode) {}
void glEndList(void) {}
void glCallList(unsigned list) {}
void glDeleteLists(unsigned list, int range) {}
void glGetIntegerv(unsigned name, int *v) { v[0] = 0; }

static unsigned next_name = 1;
unsigned glGenLists(int range) { unsigned first = next_name; next_name += (unsigned)range; return first; }
void glGenTextures(int n, unsigned *t) { for (int i = 0; i < n; i++) t[i] = next_name++; }
void glDeleteTextures(int n, const unsigned *t) {}

/* wgl: a context that is always there. */
int wglDescribePixelFormat(HANDLE dc, int format, unsigned size, void *pfd) { return 1; }
HANDLE wglCreateContext(HANDLE dc) { return (HANDLE)1; }
BOOL wglDeleteContext(HANDLE rc) { return 1; }
BOOL wglMakeCurrent(HANDLE dc, HANDLE rc) { return 1; }

/* glu32 */
static int tess_object;
HANDLE gluNewTess(void) { return &tess_object; }
HANDLE gluNewQuadric(void) { return &tess_object; }
void gluDeleteQuadric(HANDLE q) {}
void gluDeleteTess(HANDLE t) {}
void gluTessCallback(HANDLE t, int which, void *fn) {}
void gluTessBeginPolygon(HANDLE t, HANDLE data) {}
void gluTessBeginContour(HANDLE t) {}
void gluTessVertex(HANDLE t, const double *coords, HANDLE data) {}
void gluTessEndContour(HANDLE t) {}
void gluTessEndPolygon(HANDLE t) {}
void gluCylinder(HANDLE q, double base, double top, double height, int slices, int stacks) {}
void gluPickMatrix(double x, double y, double w, double h, const int *viewport) {}

/* Inverse of a 4x4 column-major matrix by cofactors; returns 0 when singular. */
static int invert(const double m[16], double inv[16])
{
    inv[0] = m[5]*m[10]*m[15] - m[5]*m[11]*m[14] - m[9]*m[6]*m[15] + m[9]*m[7]*m[14] + m[13]*m[6]*m[11] - m[13]*m[7]*m[10];
    inv[4] = -m[4]*m[10]*m[15] + m[4]*m[11]*m[14] + m[8]*m[6]*m[15] - m[8]*m[7]*m[14] - m[12]*m[6]*m[11] + m[12]*m[7]*m[10];
    inv[8] = m[4]*m[9]*m[15] - m[4]*m[11]*m[13] - m[8]*m[5]*m[15] + m[8]*m[7]*m[13] + m[12]*m[5]*m[11] - m[12]*m[7]*m[9];
    inv[12] = -m[4]*m[9]*m[14] + m[4]*m[10]*m[13] + m[8]*m[5]*m[14] - m[8]*m[6]*m[13] - m[12]*m[5]*m[10] + m[12]*m[6]*m[9];
    inv[1] = -m[1]*m[10]*m[15] + m[1]*m[11]*m[14] + m[9]*m[2]*m[15] - m[9]*m[3]*m[14] - m[13]*m[2]*m[11] + m[13]*m[3]*m[10];
    inv[5] = m[0]*m[10]*m[15] - m[0]*m[11]*m[14] - m[8]*m[2]*m[15] + m[8]*m[3]*m[14] + m[12]*m[2]*m[11] - m[12]*m[3]*m[10];
    inv[9] = -m[0]*m[9]*m[15] + m[0]*m[11]*m[13] + m[8]*m[1]*m[15] - m[8]*m[3]*m[13] - m[12]*m[1]*m[11] + m[12]*m[3]*m[9];
    inv[13] = m[0]*m[9]*m[14] - m[0]*m[10]*m[13] - m[8]*m[1]*m[14] + m[8]*m[2]*m[13] + m[12]*m[1]*m[10] - m[12]*m[2]*m[9];
    inv[2] = m[1]*m[6]*m[15] - m[1]*m[7]*m[14] - m[5]*m[2]*m[15] + m[5]*m[3]*m[14] + m[13]*m[2]*m[7] - m[13]*m[3]*m[6];
    inv[6] = -m[0]*m[6]*m[15] + m[0]*m[7]*m[14] + m[4]*m[2]*m[15] - m[4]*m[3]*m[14] - m[12]*m[2]*m[7] + m[12]*m[3]*m[6];
    inv[10] = m[0]*m[5]*m[15] - m[0]*m[7]*m[13] - m[4]*m[1]*m[15] + m[4]*m[3]*m[13] + m[12]*m[1]*m[7] - m[12]*m[3]*m[5];
    inv[14] = -m[0]*m[5]*m[14] + m[0]*m[6]*m[13] + m[4]*m[1]*m[14] - m[4]*m[2]*m[13] - m[12]*m[1]*m[6] + m[12]*m[2]*m[5];
    inv[3] = -m[1]*m[6]*m[11] + m[1]*m[7]*m[10] + m[5]*m[2]*m[11] - m[5]*m[3]*m[10] - m[9]*m[2]*m[7] + m[9]*m[3]*m[6];
    inv[7] = m[0]*m[6]*m[11] - m[0]*m[7]*m[10] - m[4]*m[2]*m[11] + m[4]*m[3]*m[10] + m[8]*m[2]*m[7] - m[8]*m[3]*m[6];
    inv[11] = -m[0]*m[5]*m[11] + m[0]*m[7]*m[9] + m[4]*m[1]*m[11] - m[4]*m[3]*m[9] - m[8]*m[1]*m[7] + m[8]*m[3]*m[5];
    inv[15] = m[0]*m[5]*m[10] - m[0]*m[6]*m[9] - m[4]*m[1]*m[10] + m[4]*m[2]*m[9] + m[8]*m[1]*m[6] - m[8]*m[2]*m[5];
    double det = m[0]*inv[0] + m[1]*inv[4] + m[2]*inv[8] + m[3]*inv[12];
    if (det == 0) return 0;
    for (int i = 0; i < 16; i++) inv[i] /= det;
    return 1;
}

/* Window coordinates back to object coordinates, as GLU does: inverse of projection x model-view. */
int gluUnProject(double wx, double wy, double wz, const double model[16], const double proj[16], const int viewport[4], double *ox, double *oy, double *oz)
{
    double pm[16], inv[16], in[4], out[4];
    for (int c = 0; c < 4; c++)
        for (int r = 0; r < 4; r++) {
            pm[c*4 + r] = 0;
            for (int k = 0; k < 4; k++) pm[c*4 + r] += proj[k*4 + r] * model[c*4 + k];
        }
    if (!invert(pm, inv)) return 0;
    in[0] = (wx - viewport[0]) / viewport[2] * 2 - 1;
    in[1] = (wy - viewport[1]) / viewport[3] * 2 - 1;
    in[2] = wz * 2 - 1;
    in[3] = 1;
    for (int r = 0; r < 4; r++) {
        out[r] = 0;
        for (int k = 0; k < 4; k++) out[r] += inv[k*4 + r] * in[k];
    }
    if (out[3] == 0) return 0;
    *ox = out[0] / out[3]; *oy = out[1] / out[3]; *oz = out[2] / out[3];
    return 1;
}

/* gdi32 */
int ChoosePixelFormat(HANDLE dc, const void *pfd) { return 1; }
BOOL SetPixelFormat(HANDLE dc, int format, const void *pfd) { return 1; }
BOOL SwapBuffers(HANDLE dc) { return 1; }
BOOL MoveToEx(HANDLE dc, int x, int y, int prev) { return 1; }
BOOL LineTo(HANDLE dc, int x, int y) { return 1; }
int SetROP2(HANDLE dc, int mode) { return 13; }

/* user32: no desktop behind the window; the device context is a token. */
HANDLE GetDC(HANDLE wnd) { return (HANDLE)1; }
int ReleaseDC(HANDLE wnd, HANDLE dc) { return 1; }
short GetAsyncKeyState(int key) { return 0; }
int MapVirtualKey(unsigned code, unsigned type) { return 0; }
int PostMessage(HANDLE wnd, int msg, int wp, int lp) { return 1; }
intptr_t SendMessage(HANDLE wnd, int msg, intptr_t wp, intptr_t lp) { return 0; }
int SendMessageA(HANDLE wnd, int msg, intptr_t wp, intptr_t lp) { return 0; }
static int cursor_x, cursor_y;
BOOL GetCursorPos(int *pt) { pt[0] = cursor_x; pt[1] = cursor_y; return 1; }
int SetCursorPos(int x, int y) { cursor_x = x; cursor_y = y; return 1; }
long SetForegroundWindow(int wnd) { return 1; }

/* imm32: no input method. */
HANDLE ImmGetContext(HANDLE wnd) { return 0; }
HANDLE ImmAssociateContext(HANDLE wnd, HANDLE imc) { return 0; }
int ImmSetStatusWindowPos(HANDLE imc, const int *pt) { return 0; }

/* kernel32 */
HANDLE LoadLibrary(const char *name) { return (HANDLE)1; }
HANDLE GetProcAddress(HANDLE module, const char *name) { return 0; }
int GetLastError(void) { return 0; }

/* _lopen opens the file read-write (backslashes taken as separators); -1 when it can't. */
intptr_t _lopen(const char *path, int mode)
{
    char p[4096];
    strncpy(p, path, sizeof p - 1);
    p[sizeof p - 1] = 0;
    for (char *c = p; *c; c++) if (*c == '\\') *c = '/';
    return open(p, O_RDWR);
}

BOOL CloseHandle(intptr_t handle) { return close((int)handle) == 0; }
