/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * polygon.c: polygons (their points and bounding box) and CPolygonUtils, computed for real.
 */
#include <limits.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define MAX_POINTS 1024

unsigned poly_points(obj *poly, IDRS_POINT *out, unsigned max)
{
    obj *points = prop_obj(poly, "Points");
    unsigned n = 0;
    for (unsigned i = 0; points && i < points->count && n < max; i++)
        if (points->items[i].kind == V_BLOB)
            memcpy(&out[n++], points->items[i].p, sizeof *out);
    return n;
}

IDRS_RECT poly_bounds(obj *poly)
{
    IDRS_POINT pts[MAX_POINTS];
    unsigned n = poly_points(poly, pts, MAX_POINTS);
    IDRS_RECT rc = { INT_MAX, INT_MAX, INT_MIN, INT_MIN };
    for (unsigned i = 0; i < n; i++) {
        if (pts[i].X < rc.Left) rc.Left = pts[i].X;
        if (pts[i].Y < rc.Top) rc.Top = pts[i].Y;
        if (pts[i].X > rc.Right) rc.Right = pts[i].X;
        if (pts[i].Y > rc.Bottom) rc.Bottom = pts[i].Y;
    }
    if (n == 0)
        memset(&rc, 0, sizeof rc);
    return rc;
}

obj *poly_from_rect(IDRS_RECT rc)
{
    obj *poly = obj_new("CPolygon");
    obj *points = prop_arr(poly, "Points", "Point", 1);
    IDRS_POINT corners[4] = { { rc.Left, rc.Top }, { rc.Right, rc.Top }, { rc.Right, rc.Bottom }, { rc.Left, rc.Bottom } };
    for (int i = 0; i < 4; i++)
        ArrayInterface_PointArray_AddTail(points, &corners[i], NULL);
    return poly;
}

EXPORT void *CPolygon_Create(IDRS_RECT *stBoundingRect, idrs_exception *e)
{
    if (!stBoundingRect) {
        set_error(e, ERR_NULL_OBJECT, "CPolygon_Create: no rectangle");
        return NULL;
    }
    return poly_from_rect(*stBoundingRect);
}

EXPORT IDRS_RECT CPolygon_GetBoundingBox(void *argCPolygon, idrs_exception *e)
{
    IDRS_RECT rc = { 0, 0, 0, 0 };
    obj *poly = self_of(argCPolygon, e, "CPolygon_GetBoundingBox");
    return poly ? poly_bounds(poly) : rc;
}

/* ---- CPolygonUtils ---- */

static int contains(const IDRS_POINT *pts, unsigned n, IDRS_POINT p)
{
    /* on an edge counts as inside */
    for (unsigned i = 0, j = n - 1; i < n; j = i++) {
        long long cross = (long long)(pts[j].X - pts[i].X) * (p.Y - pts[i].Y) - (long long)(pts[j].Y - pts[i].Y) * (p.X - pts[i].X);
        if (cross == 0 && p.X >= (pts[i].X < pts[j].X ? pts[i].X : pts[j].X) && p.X <= (pts[i].X > pts[j].X ? pts[i].X : pts[j].X)
            && p.Y >= (pts[i].Y < pts[j].Y ? pts[i].Y : pts[j].Y) && p.Y <= (pts[i].Y > pts[j].Y ? pts[i].Y : pts[j].Y))
            return 1;
    }
    int inside = 0;
    for (unsigned i = 0, j = n - 1; i < n; j = i++)
        if ((pts[i].Y > p.Y) != (pts[j].Y > p.Y)
            && p.X < (double)(pts[j].X - pts[i].X) * (p.Y - pts[i].Y) / (double)(pts[j].Y - pts[i].Y) + pts[i].X)
            inside = !inside;
    return inside;
}

static long long orient(IDRS_POINT a, IDRS_POINT b, IDRS_POINT c)
{
    long long v = (long long)(b.X - a.X) * (c.Y - a.Y) - (long long)(b.Y - a.Y) * (c.X - a.X);
    return v > 0 ? 1 : (v < 0 ? -1 : 0);
}

static int on_segment(IDRS_POINT a, IDRS_POINT b, IDRS_POINT p)
{
    return p.X >= (a.X < b.X ? a.X : b.X) && p.X <= (a.X > b.X ? a.X : b.X) && p.Y >= (a.Y < b.Y ? a.Y : b.Y) && p.Y <= (a.Y > b.Y ? a.Y : b.Y);
}

static int segments_cross(IDRS_POINT a, IDRS_POINT b, IDRS_POINT c, IDRS_POINT d)
{
    long long o1 = orient(a, b, c), o2 = orient(a, b, d), o3 = orient(c, d, a), o4 = orient(c, d, b);
    if (o1 != o2 && o3 != o4)
        return 1;
    return (o1 == 0 && on_segment(a, b, c)) || (o2 == 0 && on_segment(a, b, d)) || (o3 == 0 && on_segment(c, d, a))
        || (o4 == 0 && on_segment(c, d, b));
}

static int intersects(const IDRS_POINT *a, unsigned na, const IDRS_POINT *b, unsigned nb)
{
    if (na == 0 || nb == 0)
        return 0;
    for (unsigned i = 0; i < na; i++)
        for (unsigned j = 0; j < nb; j++)
            if (segments_cross(a[i], a[(i + 1) % na], b[j], b[(j + 1) % nb]))
                return 1;
    return contains(a, na, b[0]) || contains(b, nb, a[0]);
}

static obj *polygon_arg(void *p, idrs_exception *e, const char *fn, IDRS_POINT *pts, unsigned *n)
{
    obj *poly = self_of(p, e, fn);
    *n = poly ? poly_points(poly, pts, MAX_POINTS) : 0;
    return poly;
}

EXPORT int CPolygonUtils_ContainsPoint(void *argPolygon, IDRS_POINT *stPoint, idrs_exception *e)
{
    IDRS_POINT pts[MAX_POINTS];
    unsigned n;
    if (!polygon_arg(argPolygon, e, "CPolygonUtils_ContainsPoint", pts, &n) || !stPoint || n == 0)
        return 0;
    return contains(pts, n, *stPoint);
}

EXPORT int CPolygonUtils_IntersectsPolygon(void *argPolygon1, void *argPolygon2, idrs_exception *e)
{
    IDRS_POINT a[MAX_POINTS], b[MAX_POINTS];
    unsigned na, nb;
    if (!polygon_arg(argPolygon1, e, "CPolygonUtils_IntersectsPolygon", a, &na)
        || !polygon_arg(argPolygon2, e, "CPolygonUtils_IntersectsPolygon", b, &nb))
        return 0;
    return intersects(a, na, b, nb);
}

EXPORT int CPolygonUtils_IntersectsRectangle(void *argPolygon, IDRS_RECT *argRectangle, idrs_exception *e)
{
    IDRS_POINT a[MAX_POINTS];
    unsigned na;
    if (!polygon_arg(argPolygon, e, "CPolygonUtils_IntersectsRectangle", a, &na) || !argRectangle)
        return 0;
    IDRS_RECT rc = *argRectangle;
    IDRS_POINT b[4] = { { rc.Left, rc.Top }, { rc.Right, rc.Top }, { rc.Right, rc.Bottom }, { rc.Left, rc.Bottom } };
    return intersects(a, na, b, 4);
}

EXPORT int CPolygonUtils_IsRectangle(void *argPolygon, idrs_exception *e)
{
    IDRS_POINT p[MAX_POINTS];
    unsigned n;
    if (!polygon_arg(argPolygon, e, "CPolygonUtils_IsRectangle", p, &n) || n != 4)
        return 0;
    for (unsigned i = 0; i < 4; i++) {
        IDRS_POINT a = p[i], b = p[(i + 1) % 4];
        if (a.X != b.X && a.Y != b.Y)
            return 0;
    }
    return !(p[0].X == p[1].X && p[1].X == p[2].X) && !(p[0].Y == p[1].Y && p[1].Y == p[2].Y);
}
