#!/usr/bin/env python3
"""Centre of pressure: the example analysis algorithm.

Reads from standard input the study JSON that the program writes (each frame's Data is one string
of comma-separated readings, row after row, Platform.Columns readings a row) and prints
a ResultModel JSON: for each frame the centre of pressure (C column, R row, I total pressure),
their mean as Global, and a few statistics. Plain Python 3, no packages.
"""
import json
import sys
from datetime import datetime


def centre_of_pressure(data, columns):
    """The pressure-weighted mean column and row of one frame, and its total pressure."""
    values = [int(v) for v in data.split(",")]
    total = col_sum = row_sum = 0
    for index, value in enumerate(values):
        row, col = divmod(index, columns)
        total += value
        col_sum += col * value
        row_sum += row * value
    if total == 0:
        return {"C": None, "R": None, "I": 0}
    return {"C": col_sum / total, "R": row_sum / total, "I": total}


def main():
    study = json.load(sys.stdin)
    platform = study["Platform"]
    points = [centre_of_pressure(frame["Data"], platform["Columns"])
              for frame in platform["Frames"]]
    loaded = [p for p in points if p["C"] is not None]

    statistics = {"Frames": len(points), "Frames con presión": len(loaded)}
    global_point = None
    if loaded:
        columns = [p["C"] for p in loaded]
        rows = [p["R"] for p in loaded]
        global_point = [sum(columns) / len(loaded), sum(rows) / len(loaded)]
        statistics["Presión media"] = sum(p["I"] for p in loaded) / len(loaded)
        statistics["Presión máxima"] = max(p["I"] for p in loaded)
        statistics["Recorrido en columnas"] = max(columns) - min(columns)
        statistics["Recorrido en filas"] = max(rows) - min(rows)

    result = {
        "Status": 0,
        "Message": "OK",
        "Result": {
            "Statistics": statistics,
            "SingleData": [],
            "PointData": [{"Name": "Centro de presiones", "Values": points, "Global": global_point}],
        },
        "AlgorithmName": "Centro de presiones",
        "AlgorithmVersion": "1.0",
        "StudyID": study.get("ID", ""),
        "Date": datetime.now().strftime("%Y-%m-%d %H:%M:%S"),
    }
    json.dump(result, sys.stdout)


if __name__ == "__main__":
    main()
