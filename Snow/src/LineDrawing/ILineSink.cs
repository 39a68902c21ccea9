/*
 * Receives pen moves for 2D lines: MoveTo starts a stroke, LineTo extends it.
 */
namespace LineDrawing {
internal interface ILineSink {
void MoveTo(Grand.Point2d p0);
void LineTo(Grand.Point2d p0);}}
