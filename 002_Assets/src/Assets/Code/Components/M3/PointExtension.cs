using System;
using System.Collections.Generic;

namespace M3
{
    public static class PointExtension
    {
        public static Point MoveLeft(this Point point)
        {
            return new Point(point.x - 1, point.y);
        }

        public static Point MoveRight(this Point point)
        {
            return new Point(point.x + 1, point.y);
        }

        /// <summary>
        /// y grows downward here: MoveUp subtracts 1 from y and MoveDown adds 1.
        /// </summary>
        public static Point MoveUp(this Point point)
        {
            return new Point(point.x, point.y - 1);
        }

        public static Point MoveDown(this Point point)
        {
            return new Point(point.x, point.y + 1);
        }


        /// <summary>
        /// Yields the four orthogonal neighbours clockwise, starting from up. Diagonals are not
        /// included.
        /// </summary>
        public static IEnumerable<Point> GetNeibours4(this Point point)
        {
            yield return point.MoveUp();
            yield return point.MoveRight();
            yield return point.MoveDown();
            yield return point.MoveLeft();
        }

        /// <summary>
        /// True only for orthogonal neighbours. The same point and diagonal points give false.
        /// </summary>
        public static bool IsNeibour4(this Point point, Point neibour)
        {
            if (point.MoveUp() == neibour)
                return true;
            if (point.MoveDown() == neibour)
                return true;
            if (point.MoveLeft() == neibour)
                return true;
            if (point.MoveRight() == neibour)
                return true;
            return false;
        }


        /// <summary>
        /// Создает цепочку точек на пути из <paramref name="fromPoint"/> до <paramref name="toPoint"/>,
        /// по четырем направлениям. На каждом шаге смещает точку на 1 по оси с наибольшей
        /// разницей координат (при равенстве - по x):
        /// 
        /// from: { 0, 0 }
        /// to:   { 4, 2 }
        /// 
        /// результат:
        /// { 1, 0 }
        /// { 2, 0 }
        /// { 3, 0 }
        /// { 3, 1 }
        /// { 4, 1 }
        /// { 4, 2 }
        /// 
        /// Гарантирует, что соседние точки в перечислении имеют разницу по одному из индексов в 1
        /// fromPoint не включается ни в коем случае
        /// toPoint последний
        /// Если fromPoint == toPoint возвращает пустую последовательность
        /// </summary>
        /// <param name="fromPoint"></param>
        /// <param name="toPoint"></param>
        /// <returns></returns>
        public static IEnumerable<Point> LineNeibour4(this Point fromPoint, Point toPoint)
        {
            var currentPoint = fromPoint;
            while (currentPoint != toPoint)
            {
                var direction = toPoint - currentPoint;
                // Each step shrinks the larger difference by 1, so the loop ends after |dx| + |dy|
                // points.
                if (Math.Abs(direction.x) >= Math.Abs(direction.y))
                    currentPoint += new Point(Math.Sign(direction.x), 0);
                else
                    currentPoint += new Point(0, Math.Sign(direction.y));
                yield return currentPoint;
            }
        }


        /// <summary>
        /// http://codereview.stackexchange.com/questions/40812/finding-line-between-two-points
        /// Включает исходную точку
        /// </summary>
        public static IEnumerable<Point> BresenhamsLine(this Point fromPoint, Point toPoint)
        {
            // Yields max(|dx|, |dy|) + 1 points, including both ends. Unlike LineNeibour4,
            // consecutive points may be diagonal neighbours. Example from { 0, 0 } to { 4, 2 }: d
            // starts at 0, d1 = 4, d2 = -4, giving { 0, 0 }, { 1, 0 }, { 2, 1 }, { 3, 1 }, { 4, 2
            // }.
            int x0 = fromPoint.x;
            int y0 = fromPoint.y;
            int x1 = toPoint.x;
            int y1 = toPoint.y;

            int dx = x1 > x0 ? x1 - x0 : x0 - x1; // Прирост x.
            int dy = y1 > y0 ? y1 - y0 : y0 - y1; // Прирост y.

            int sx = x1 >= x0 ? 1 : -1;   // Шаг по x.
            int sy = y1 >= y0 ? 1 : -1;  // Шаг по y.

            // The comparison is strict, so when dx equals dy the y-major branch runs. There d
            // stays at dx, so every step is diagonal.
            if (dy < dx) // Если левая часть меньше правой, то это означает, что у нас
            {             // прирост x больше прироста y.
                int d = (dy << 1) - dx;                  // Устанавливаем значение метки d.
                int d1 = dy << 1;                     // d1 интересующее нас значение.
                int d2 = (dy - dx) << 1;                // d2 интересующее нас значение.
                yield return new Point(x0, y0);         // Начинаем наше преобразование с первой точки, задавая ее как (x0,y0).

                int x = x0 + sx;                      // Сдвигаем координату x на шаг от предыдущей точки.
                int y = y0;                      // Координата y пока не меняется.

                for (int i = 1; i <= dx; i++) // В цикле по количеству на которое у нас отличаются x0 и x1
                {                             // выполняем преобразование из точки (x0,y0) в (x1,y1)
                    if (d > 0)                       // Если метка d больше нуля
                    {
                        d += d2;                     // увеличиваем значение метки d на интресующее нас значение d2 
                        y += sy;                    // Добавляем к координате y значение шага
                    }
                    else                              // Если метка d меньше или равна нулю
                    {
                        d += d1;                     // Увеличиваем значение метки d на значение d1
                    }

                    yield return new Point(x, y);             // Возвращаем новую координату
                    x += sx;                                // Сдвигаем координату x для следующего шага
                }
            }
            else                             // Если левая часть не меньше правой, то это значит, что у нас
            {                                // прирост x не больше прироста y.
                int d = (dx << 1) - dy;                  // Устанавливаем значение метки d.
                int d1 = dx << 1;                     // d1 интересующее нас значение.
                int d2 = (dx - dy) << 1;                // d2 интересующее нас значение.
                yield return new Point(x0, y0);         // Начинаем наше преобразование с первой точки, задавая ее как (x0,y0).

                int x = x0;                      // Фиксируем координату x, т.к мы изменяем y.
                int y = y0 + sy;                      // Увеличиваем или уменьшаем y на sy до конечной точки преоброзования y1.

                for (int i = 1; i <= dy; i++)  // В цикле по количеству на которое у нас отличаются y0 и y1
                {
                    if (d > 0)                       // Если метка d больше нуля
                    {
                        d += d2;                     // увеличиваем значение метки d на интресующее нас значение d2 
                        x += sx;                    // Добавляем к координате x значение шага
                    }
                    else                              // Если метка d меньше или равна нулю
                        d += d1;                     // Увеличиваем значение метки d на значение d1

                    yield return new Point(x, y);             // Возвращаем новую координату
                    y += sy;                                // Сдвигаем координату y для следующего шага
                }
            }
        }
    }
}
