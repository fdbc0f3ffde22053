/*
 * Holds a device's movement limit as either a circle or a rectangle. IsCircle tells which fields
 * apply: Center and Distance for a circle, Points for a rectangle.
 */
using System;

namespace NetduinoApplication1 {
    class LimitationModel {
        private double distance;
        /// <summary>
        /// JSONParser fills this with two corner points for a rectangle.
        /// </summary>
        private PointModel[] points;
        private PointModel center;

        private Boolean isCircle;

        public double Distance {
            get {
                return distance;
            }
            set {
                this.distance = value;
            }
        }

        public PointModel[] Points {
            get {
                return points;
            }
            set {
                this.points = value;
            }
        }

        public PointModel Center {
            get {
                return center;
            }
            set {
                this.center = value;
            }
        }

        public Boolean IsCircle {
            get {
                return isCircle;
            }
            set {
                this.isCircle = value;
            }
        }

        /// <summary>
        /// Leaves every field at its default, so JSONParser can set the fields one by one as it
        /// reads them.
        /// </summary>
        public LimitationModel() {

        }

        //Public constructor
        public LimitationModel(Boolean isCircle, PointModel center, double distance) {
            this.IsCircle = isCircle;
            this.Center = center;
            this.Distance = distance;
        }

        /// <summary>
        /// Center and Distance stay at their defaults, since a rectangle is given only by its
        /// points.
        /// </summary>
        public LimitationModel(Boolean isCircle, PointModel[] points) {
            this.IsCircle = isCircle;
            this.Points = points;
        }
    }
}
